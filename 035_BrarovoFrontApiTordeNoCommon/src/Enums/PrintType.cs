namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Способ печати
    /// </summary>
    public enum PrintType
    {
        /// <summary>
        /// Печать на итоге
        /// </summary>
        OnTotal,

        /// <summary>
        /// Печать на бегу
        /// </summary>
        OnFly,

        /// <summary>
        /// Сначала печать на итоге, затем на бегу
        /// </summary>
        FirstOnTotalAfterOnFly,
    }
}
