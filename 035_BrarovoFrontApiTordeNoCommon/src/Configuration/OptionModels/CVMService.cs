using Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Both flags carry IgnorePropsForValidation and are left out of the checks that attribute
    /// controls.
    /// </summary>
    public class CVMService
    {
        /// <summary>
        /// Трюк для того, чтобы избежать проблем с BOOL (CopyPeriodEnabled). True, если нужно запрашивать у кассира, нужно ли печатать копию.
        /// </summary>
        [IgnorePropsForValidation]
        public bool RequestForCashierHintsEnabled { get; set; }

        [IgnorePropsForValidation]
        public bool DisplayingAutoIdEnabled { get; set; }
    }
}
