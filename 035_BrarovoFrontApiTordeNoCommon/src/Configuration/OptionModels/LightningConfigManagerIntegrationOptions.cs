namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Integration switch and its response timeout.
    /// </summary>
    public class LightningConfigManagerIntegrationOptions
    {
        public bool CheckActualDataBeforeStartEnabled { get; set; }

        /// <summary>
        /// Таймаут (в секундах) ожидания ответа из сервиса на команду, отправленную плагином.
        /// </summary>
        public int HealthChecksTimeoutInSeconds { get; set; }
    }
}
