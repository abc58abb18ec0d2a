namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Типы цен
    /// </summary>
    public enum PriceCategory
    {
        /// <summary>
        /// The values are explicit, with Default at zero, so a field that is never assigned
        /// resolves to Default.
        /// </summary>
        Default = 0,
        HappyHour = 1,
        OutsourceDiscount = 2,
        Delivery = 3,
    }
}
