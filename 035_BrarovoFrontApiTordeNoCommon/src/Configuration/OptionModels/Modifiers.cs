/*
 * String and bool options that GetSection can fill by exact property name, converting values to
 * each property's type.
 */
namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    public class Modifiers
    {
        public string SaucesModificatorName { get; set; }

        public string GrillModificatorName { get; set; }

        public string OtherModificatorName1 { get; set; }

        public string OtherModificatorName2 { get; set; }

        public string OtherModificatorName3 { get; set; }

        public string SmartGrillName { get; set; }

        /// <summary>
        /// Declared as a string, so a value such as "true" is stored as text and no boolean
        /// conversion happens.
        /// </summary>
        public string SmartGrillEnabled { get; set; }

        public string WithoutSauceName { get; set; }

        public string WithoutSauceNumber { get; set; }

        public bool SingleTouchForNoSauceButtonEnabled { get; set; }
    }
}
