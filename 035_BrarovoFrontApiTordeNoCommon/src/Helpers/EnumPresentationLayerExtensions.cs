/*
 * Maps order types, initialization statuses and initialization stage ids to the fixed Russian
 * labels shown in the UI. Each mapping is a plain switch, so a new enum member needs a new case
 * here. An unmapped order type yields an empty string, while an unmapped status or stage id throws
 * ArgumentOutOfRangeException.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Common.Helpers
{
    public static class EnumPresentationLayerExtensions
    {
        /// <summary>
        /// Преобразование типа заказа в строку для отображения
        /// </summary>
        public static string ToPresentationString(this OrderTypes orderTypes)
        {
            switch (orderTypes)
            {
                case OrderTypes.TakeIn: return "ВЗ";
                case OrderTypes.TakeOut: return "НВ";
                // AutoOrder shares the TakeOut label, and both delivery kinds share one label, so
                // the text alone cannot tell these types apart.
                case OrderTypes.AutoOrder: return "НВ";
                case OrderTypes.DeliveryCourier: return "ДОСТАВКА";
                case OrderTypes.DeliveryPickup: return "ДОСТАВКА";
                // Unknown order types display nothing instead of failing.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Преобразование статуса формирования в строку для отображения
        /// </summary>
        public static string ToPresentationString(this InitializationStageStatus initializationStageStatus)
        {
            switch (initializationStageStatus)
            {
                case InitializationStageStatus.NotRunning: return "Ожидание";
                case InitializationStageStatus.InProgress: return "Проверка...";
                case InitializationStageStatus.Completed: return "Успешно";
                // CompletedWithWarnings displays the same label as Error.
                case InitializationStageStatus.CompletedWithWarnings: return "Ошибка";
                case InitializationStageStatus.Error: return "Ошибка";
                default: throw new ArgumentOutOfRangeException(nameof(initializationStageStatus), initializationStageStatus, null);
            }
        }

        /// <summary>
        /// Gives each initialization stage a descriptive label; when no case matches, the offending
        /// value is carried in the exception.
        /// </summary>
        public static string ToPresentationString(this InitializableStageId stageTypes)
        {
            switch (stageTypes)
            {
                case InitializableStageId.WaitingForTheMainTerminal:
                    return "Проверка связи с главной кассой";
                case InitializableStageId.WaitingCustomDataService:
                    return "Проверка доступности CustomDataService";
                case InitializableStageId.WaitingCashRegister:
                    return "Ожидание ответа от фискального принтера";
                case InitializableStageId.WaitForInitialStopListCache:
                    return "Получение стоп-листа";
                case InitializableStageId.WaitForInitialProductCache:
                    return "Получение справочника продуктов";
                case InitializableStageId.WaitForInitialConfigurationData:
                    return "Ожидание ответа от LightningConfigManager";
                case InitializableStageId.WaitForInitialCommandProcessor:
                    return "Инициализация внутреннего обработчика команд";
                case InitializableStageId.WaitForConfigCheck:
                    return "Проверка файлов конфигурации";
                case InitializableStageId.WaitKdsBalancer:
                    return "Ожидание ответа от плагина балансира";
                default: throw new ArgumentOutOfRangeException(nameof(stageTypes), stageTypes, null);
            }
        }
    }
}
