// Stand-in for the cash-register host's API: the buyer's contact the fiscal register sends the electronic cheque to.
namespace Brarovo.Front.Api.Data.Payments
{
    public sealed class ChequeAdditionalInfo
    {
        public ChequeAdditionalInfo(bool needReceipt, string phoneOrCardNumber, string email, string buyerName)
        {
            NeedReceipt = needReceipt;
            PhoneOrCardNumber = phoneOrCardNumber;
            Email = email;
            BuyerName = buyerName;
        }

        public bool NeedReceipt { get; }

        public string PhoneOrCardNumber { get; }

        public string Email { get; }

        public string BuyerName { get; }
    }
}
