namespace POS.Models.Interfaces;

/// <summary>
/// Суммы оплаты.
/// </summary>
public interface IPaymentControlInfo : IControlInfo
{
        string ForPayment { get; set; }
        string Received { get; set; }
}
