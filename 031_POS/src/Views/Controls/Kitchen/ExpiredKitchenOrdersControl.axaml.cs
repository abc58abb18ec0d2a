/*
 * Mirrors the view model's visibility flag and order collection onto this control while the
 * control is active.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces.Kitchen;
using ReactiveUI;

namespace POS.Views.Controls.Kitchen;

public partial class ExpiredKitchenOrdersControl : ReactiveUserControl<IExpiredKitchenOrdersViewModel>
{
    public ExpiredKitchenOrdersControl()
    {
        InitializeComponent();
        // Both bindings are disposed when the control deactivates, so a reused control drops its
        // earlier subscriptions.
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel!.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);
            
            // ObserveOn moves each value to the UI thread before it becomes the ItemsSource of
            // lsbKitchenOrders, because Avalonia controls must be updated there.
            this.WhenAnyValue(vm => vm.ViewModel!.KitchenOrderViewModels)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lsbKitchenOrders.ItemsSource)
                .DisposeWith(disposable);
        });
    }
}
