/*
 * String-only option set whose properties GetSection can fill from Params whose names match
 * exactly.
 */
namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    public class ItemRemovalOptions
    {
        public string RemovalAfterPrintingWithoutWriteOffName { get; set; }

        public string RemovalAfterPrintingReason { get; set; }

        public string EmployeeMealsWriteOffReason { get; set; }
    }
}
