/*
 * Turns a single contact string into cheque additional info: text containing '@' goes to the email
 * field, anything else to the phone-or-card field.
 */
using Brarovo.Front.Api.Data.Payments;

namespace CommandProcessorComponent
{
    public static class ChequeHelper
    {
        public static ChequeAdditionalInfo SetChequeAdditionalInfo(this string info)
        {
            string telephoneOrCardNumber = string.Empty;
            string email = string.Empty;

            // A null info throws here.
            if (info.Contains("@"))
                email = info;
            else
                telephoneOrCardNumber = info;

            return new ChequeAdditionalInfo(true, telephoneOrCardNumber, email, null);
        }
    }
}
