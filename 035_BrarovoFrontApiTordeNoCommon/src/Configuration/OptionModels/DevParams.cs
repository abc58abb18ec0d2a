/*
 * Flat option set of public settable properties. GetSection can fill it by matching each Param
 * name to a property name.
 */
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    public class DevParams
    {
        public bool LoyaltyNumberRemoveAllowed { get; set; }

        /// <summary>
        /// An enum is converted from its member name, and a name that the converter does not accept
        /// leaves the default value.
        /// </summary>
        public NonFiscalChequePrintModes NonFiscalChequePrintMode { get; set; }

        public bool RebalancingNotifyEmulationEnabled { get; set; }

        public bool CashRegisterExceededStatusEnabled { get; set; }

        public bool CashRegisterExceedShiftButtonEnabled { get; set; }

        public bool ShowCustomDataTester { get; set; }

        public bool TestOrdersButtonsEnabled { get; set; }
    }
}
