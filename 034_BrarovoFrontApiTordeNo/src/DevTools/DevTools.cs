using System;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace Brarovo.Front.Api.TordeNo.DevTools;

public static class DevTools
{
    /// <summary>
    /// Создает кнопку для отладки процесса авторассчета KDS TordeNo.
    /// Кнопка имитирует событие завершения перебалансировки в KdsBalancerPlugin.
    /// </summary>
    /// <returns>Объект для управления созданными ресурсами.</returns>
    public static IDisposable AddRebalancingCompleteTestButton()
    {
        return PluginContext.Operations.AddButtonToPluginsMenu("TordeNo: DT Runner", tuple =>
        {
            // Both button texts are null, so the popup uses its default OK and Cancel captions;
            // cancelling does nothing.
            if (tuple.Item1.ShowOkCancelPopup(
                    caption: "Симуляция события.",
                    text: "После подтверждения будет инициировано событие, которое имитирует завершение перебалансировки в KdsBalancerPlugin. Это событие можно использовать для проверки разблокировки кнопки «Раннер АР» на терминалах POS.",
                    okButtonText: null,
                    cancelButtonText: null))
            {
                // Only the notification name and payload are sent; any listener must match this
                // exact name, and the payload text carries no data.
                PluginContext.Operations.InvokeExternalNotification("BatchTerminalStatusChangeNotification", "Test!");
            }
        });
    }
    
    /// <summary>
    /// Создает кнопку для отладки процесса авторассчета KDS TordeNo.
    /// Кнопка эмулирует статус выхода за предел 24-х часовой смены.
    /// </summary>
    /// <returns>Объект для управления созданными ресурсами.</returns>
    public static IDisposable AddCashRegisterSwitcherButton(Settings settings)
    {
        return PluginContext.Operations.AddButtonToPluginsMenu("TordeNo: Exceed cashReg shift.", tuple =>
        {
            if (tuple.Item1.ShowOkCancelPopup(
                    caption: "Симуляция события.",
                    text: "После подтверждения активируется режим эмуляции в TordeNo, который имитирует превышение времени смены более 24 часов. Эмуляция запустится при создании заказа или печати фискального чека или оплате, в зависимости от того, что произойдет раньше.",
                    okButtonText: null,
                    cancelButtonText: null))
            {
                // Nothing here ever sets the flag back to false, so emulation stays on for this
                // Settings instance once confirmed.
                settings.DevParams.CashRegisterExceededStatusEnabled = true;
            }
        });
    }
}
