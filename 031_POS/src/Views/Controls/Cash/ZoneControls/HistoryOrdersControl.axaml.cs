/*
 * Shows history order positions in a list: the control starts hidden, then on activation mirrors
 * the view model's IsVisible and Positions onto itself and lsbOrders on the UI thread, and stamps
 * each completed render.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using POS.Models.Extensions;

namespace POS.Views.Controls.Cash.ZoneControls;

public partial class HistoryOrdersControl : ReactiveUserControl<IHistoryOrdersViewModel>
{
    public HistoryOrdersControl()
    {
        // Stays hidden until the view model's visibility arrives after activation.
        IsVisible = false;
        InitializeComponent();
        
        DataContext = null;
        this.WhenActivated(disposable =>
        {
            // Both bindings are disposed on deactivation and resubscribed on the next activation.
            this.WhenAnyValue(vm => vm.ViewModel!.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);
            
            this.WhenAnyValue(vm => vm.ViewModel!.Positions)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lsbOrders.ItemsSource)
                .DisposeWith(disposable);
        });
    }
    
    //измерение скорости отрисовки
    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        // Stamped after base rendering so each stamp marks a finished draw.
        RenderingMeasureExtension.AddStamp();
    }

}
