using System.Collections.Generic;
using Entities.Enums;
using InterComponentContracts.Dto.Order;

namespace InterComponentContracts.Dto
{
    /// <summary>
    /// Результат выполнения команды по загрузке первоначальных данных по меню (GetInitialData)
    /// </summary>
    public class GetInitialDataCommandResult
    {
        /// <summary>
        /// Имя (код) кассы
        /// </summary>
        public string CashNumber { get; set; } = string.Empty;

        /// <summary>
        /// Имя секции ресторана (или все)
        /// </summary>
        public string RestaurantSectionName { get; set; } = string.Empty;

        /// <summary>
        /// Имя залогиненного кассира (если нету - то пустое)
        /// </summary>
        public string CashierName { get; set; } = string.Empty;

        /// <summary>
        /// Признак - залогинен ли кассир
        /// </summary>
        public bool IsCashierLogged { get; set; }

        /// <summary>
        /// Статус смены
        /// </summary>
        public int? CashRegisterStatus { get; set; }

        /// <summary>
        /// Тип кассы (простая ли, или с фискальным регистратором или же пользовательская касса)
        /// </summary>
        public CashTypes CashType { get; set; }

        /// <summary>
        /// Список товаров из стоп-листа
        /// </summary>
        public List<StoppedProductAndSizeDto> StopList { get; set; } = new List<StoppedProductAndSizeDto>();

        /// <summary>
        /// Количество попыток общения с сервером при закачке файлов настроек и заказов
        /// </summary>
        public int AutoOrderCount { get; set; }

        /// <summary>
        /// Нужно ли обновлять настройки на клиенте
        /// </summary>
        public bool NeedConfigUpdate { get; set; }

        /// <summary>
        /// Тип кассы есть конфигурация с фискальным регистратором в обычном режиме
        /// </summary>
        public bool IsConfigWithCashRegister { get; set; }

        /// <summary>
        ///  Данные о товарах, ценах, комбо
        /// </summary>
        public ProductsWithCombosData ProductsAndCombosData { get; set; } = new ProductsWithCombosData();

        /// <summary>
        /// These fields default to empty, not null, so consumers can use them without null checks.
        /// </summary>
        public string BackupCashTerminalName { get; set; } = string.Empty;

		public bool IsKdsBalancerAvailable { get; set; }

		/// <summary>
		/// Empty array by default.
		/// </summary>
		public string[] HostRestaurantSections { get; set; } = new string[ 0 ];
	}
}
