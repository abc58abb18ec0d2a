namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Тип результата операции
    /// </summary>
    public enum CommandResultTypes
    {
        /// <summary>
        /// Операция была успешной
        /// </summary>
        Ok,

        /// <summary>
        /// Операция не выполнена точно или по неизвестным причинам. 
        /// </summary>
        Error,

        /// <summary>
        /// Операция была выполнена с предупреждением
        /// </summary>
        Warning,
    }
}
