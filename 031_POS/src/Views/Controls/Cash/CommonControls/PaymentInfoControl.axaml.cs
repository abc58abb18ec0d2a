/*
 * Shows a payment view model's amount due, amount received and change as label text, and follows
 * its visibility. The bindings are created on activation, delivered on the UI thread and disposed
 * on deactivation.
 */
#nullable disable
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls;

public partial class PaymentInfoControl : ReactiveUserControl<IPaymentViewModel>
{
    public PaymentInfoControl()
    {
        InitializeComponent();
        // DisposeWith ties each subscription to this activation scope, so all four are removed
        // when the control deactivates.
        this.WhenActivated(disposable =>
        {
            // ObserveOn moves each update to the main thread before it sets a control property.
            this.WhenAnyValue(vm => vm.ViewModel!.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel!.ForPayment)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbForPayment.Text)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel!.Received)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbReceived.Text)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel!.Change)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbChange.Text)
                .DisposeWith(disposable);
        });
    }
    
    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        // Records a stamp after every base render; the override is sealed so subclasses cannot
        // skip it.
        POS.Models.Extensions.RenderingMeasureExtension.AddStamp();
    }
    
}
