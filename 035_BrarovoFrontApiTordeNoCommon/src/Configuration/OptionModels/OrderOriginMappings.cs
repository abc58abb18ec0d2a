namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Names of restaurant sections, one for each kind of order.
    /// </summary>
    public class OrderOriginMappings
    {
        /// <summary>
        /// Название секции ресторана для настройки вида заказа - Прилавок
        /// </summary>
        public string CounterRestaurantSectionName { get; set; }

        /// <summary>
        /// Название секции ресторана для настройки вида заказа - ДТ Раннер
        /// </summary>
        public string DtRestaurantSectionName { get; set; }

        /// <summary>
        /// Название секции ресторана для настройки вида заказа - Адвитек
        /// </summary>
        public string CafeRestaurantSectionName { get; set; }

        /// <summary>
        /// Название секции ресторана для настройки вида заказа - Уз ю воук
        /// </summary>
        public string WuwRestaurantSectionName { get; set; }

        /// <summary>
        /// Название секции ресторана для настройки вида заказа - Киоск
        /// </summary>
        public string ColdKioskRestaurantSectionName { get; set; }
    }
}
