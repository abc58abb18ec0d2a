namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Код результата операции
    /// </summary>
    public enum CommandResultErrorCodes
    {
        /// <summary>
        /// Нет ошибки
        /// </summary>
        None = 0,

        /// <summary>
        /// Фотосервис (картинки блюд из инета) недоступен
        /// </summary>
        PhotoserviceUnavailable = 01,

        /// <summary>
        /// Картинка блюда не нйдена
        /// </summary>
        PhotoNotFound = 02,
    }
}
