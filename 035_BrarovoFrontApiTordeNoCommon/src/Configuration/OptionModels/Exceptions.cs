/*
 * Holds named message texts as plain string properties. GetSection can fill each property from the
 * Param whose name matches the property name exactly.
 */
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
   public class Exceptions
    {
       public string RemoteServerError { get; set; }

       public string IikoExceptionTextStopListProduct { get; set; }

       public string IikoExceptionTextStopListModifier { get; set; }

       public string AdvQrCodePrefixError { get; set; }

       public string ErrorChangeClosedOrder { get; set; }

       public string IikoExceptionTextPastOrderWasRefund { get; set; }
    }
}
