/*
 * Integer module identifiers that GetSection can fill by exact property name.
 */
using Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    public class PluginLicenseModuleIdentifiers
    {
        /// <summary>
        /// A non-numeric value is rejected by the converter and leaves the property at 0.
        /// </summary>
        public int SberbankPluginModuleId { get; set; }

        public int AlfabankSBPPluginModuleId { get; set; }

        public int KdsPluginModuleId { get; set; }

        public int TimeRecorderTdModuleId { get; set; }

        public int AdvPluginModuleId { get; set; }
    }
}
