namespace Entities.Enums
{
    /// <summary>
    /// Undefined is 0, the default value.
    /// </summary>
    public enum AutoOrderStatusTypes
    {
        Undefined,
        Saved,
        /// <summary>Заказ, созданный внешней системой (мобильный).</summary>
        External
    }
}
