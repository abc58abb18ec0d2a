namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// This exposes only the Common section, so consumers that need nothing more can depend on this
    /// interface instead of the full Settings class.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Основные настройки плагина
        /// </summary>
        Common Common { get; }
    }
}
