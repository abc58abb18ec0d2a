namespace InterComponentContracts.Dto
{
    /// <summary>
    /// Данные по кассе
    /// </summary>
    public class PointOfSale
    {
        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Номер (код)
        /// </summary>
        public int CashRegisterNumber { get; set; }
    }
}
