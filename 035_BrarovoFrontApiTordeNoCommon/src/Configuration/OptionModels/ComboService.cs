namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Connection and cache settings for the combo services.
    /// </summary>
    public class ComboService
    {
        /// <summary>
        /// Сервер для сервисов комбо
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Идентификатор клиента для сервисов комбо
        /// </summary>
        public string CrmId { get; set; }

        /// <summary>
        /// Пароль для сервисов комбо
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Срок истечения КЭШа
        /// </summary>
        public int CacheExpirationTimeoutInMinutes { get; set; }
    }
}
