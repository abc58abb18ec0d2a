namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Виды модификаторов гриля.
    /// </summary>
    public enum GrilModificatorTypes
    {
        /// <summary> Модификаторы по умолчанию </summary>
        Default,
    }
}
