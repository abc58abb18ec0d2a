using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using NLog;

namespace TordeNo.Tests.Plugin
{
    internal static class PluginTestHost
    {
        /// <summary>
        /// Each call builds a new Settings from the settings file, so changes made to one instance
        /// do not reach the next.
        /// </summary>
        internal static Settings LoadSettings() =>
            new Settings(new CalvaraConfigurationProvider(ConfigurationHelper.GetSettingsFileFullPath(), LogManager.GetCurrentClassLogger()));
    }
}
