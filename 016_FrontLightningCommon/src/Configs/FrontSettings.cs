/*
 * Exposes three display flags by reading the wrapped settings' Common section on every access, so
 * later changes there show through.
 */
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace FrontLightning.Common.Configs
{
    public class FrontSettings : IFrontSettings
    {
        private readonly ISettings settings;

        public bool DiagnosticModeEnabled => settings.Common.DiagnosticModeEnabled;

        public bool ShowCursor => settings.Common.ShowCursor;

        public bool AlwaysOnTop => settings.Common.AlwaysOnTop;

        /// <summary>
        /// A null settings is accepted here; reading any flag then throws.
        /// </summary>
        public FrontSettings(ISettings settings)
        {
            this.settings = settings;
        }

    }
}
