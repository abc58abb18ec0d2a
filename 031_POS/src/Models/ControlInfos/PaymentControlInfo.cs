/*
 * Places a payment panel in the grid with ForPayment and Received strings. Both start empty, so
 * the panel never holds null in them at creation.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    public class PaymentControlInfo : ControlInfoBase, IPaymentControlInfo
	{
        public string ForPayment { get; set; }
        public string Received { get; set; }

        public PaymentControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
            ForPayment = string.Empty;
            Received = string.Empty;
        }
    }
}
