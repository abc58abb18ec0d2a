using Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Flags marked CriticalPropsForShowInUi carry that attribute for the UI code that reads it.
    /// Fields missing from the file keep their defaults, false or 0.
    /// </summary>
    public class PluginSettings
    {
        /// <summary>
        /// Включен или нет каждый из режимов
        /// PluginEnabled - плагин
        /// AgentEnabled - агент
        /// </summary>

        /// <summary>
        /// Будет ли использоваться плагин
        /// </summary>
        [CriticalPropsForShowInUi]
        public bool PluginEnabled { get; set; }

        /// <summary>
        /// Будет ли использоваться агент
        /// </summary>
        [CriticalPropsForShowInUi]
        public bool AgentEnabled { get; set; }

        /// <summary>
        /// Выбирает прогу на полный-неполный экран
        /// </summary>
        public bool FullScreenEnabled { get; set; }

        /// <summary>
        /// Сколько пыталось отработать га программной уровне
        /// </summary>
        public int CommandExecuteTries { get; set; }

        /// <summary>
        /// Будет ли использоваться интеграция LCM в плагин
        /// </summary>
        public bool LightningConfigManagerFeatureEnabled { get; set; }

        /// <summary>
        /// Будет ли использоваться мультикухня
        /// </summary>
        public bool MultiKitchenEnabled { get; set; }
    }
}
