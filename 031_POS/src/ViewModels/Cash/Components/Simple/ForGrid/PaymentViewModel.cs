using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Суммы оплаты: к оплате, получено, сдача (из данных оплаты окна).
/// </summary>
public class PaymentViewModel : ControlViewModelBase, IPaymentViewModel
{
    private string forPayment = string.Empty;
    private string received = string.Empty;
    private string change = string.Empty;

    public PaymentViewModel(IPaymentControlInfo info, IWindowInfo window) : base(info)
    {
        Update(info, window);
    }

    public string ForPayment { get => forPayment; set => this.RaiseAndSetIfChanged(ref forPayment, value); }
    public string Received { get => received; set => this.RaiseAndSetIfChanged(ref received, value); }
    public string Change { get => change; set => this.RaiseAndSetIfChanged(ref change, value); }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // Without payment data the previous sums stay on screen.
        if (window?.Payment != null)
        {
            ForPayment = window.Payment.ForPayment;
            Received = window.Payment.Received;
            Change = window.Payment.Change;
        }
    }

    /// <summary>
    /// Reused only for payment info placed in the same cell.
    /// </summary>
    public override bool Equals(IControlInfo other) => other is IPaymentControlInfo && base.Equals(other);
}
