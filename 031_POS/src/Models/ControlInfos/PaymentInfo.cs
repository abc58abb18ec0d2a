/*
 * Holds ForPayment, Received and Change as strings, each starting empty. Unlike
 * PaymentControlInfo, it has Change and no grid placement.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IPaymentInfo"/>
    public class PaymentInfo : IPaymentInfo
    {
        public string ForPayment { get; set; }
        public string Received { get; set; }
        public string Change { get; set; }

        public PaymentInfo()
        {
            ForPayment = string.Empty;
            Received = string.Empty;
            Change = string.Empty;
        }
    }
}
