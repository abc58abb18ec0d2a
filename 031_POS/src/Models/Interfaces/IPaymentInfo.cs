/*
 * Holds the payment figures ForPayment, Received and Change, all as strings rather than numbers.
 */
namespace POS.Models.Interfaces
{
    public interface IPaymentInfo
    {
        string ForPayment { get; set; }
        string Received { get; set; }
        string Change { get; set; }

    }
}
