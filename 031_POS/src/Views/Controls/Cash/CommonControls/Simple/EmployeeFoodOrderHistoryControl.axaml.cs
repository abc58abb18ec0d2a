/*
 * Mirrors the view model's visibility onto the control while it is active. Each time the view
 * model's Updated value changes, it passes the view model's HistoryOrders to the embedded histOrd
 * control as its data context. It also records a stamp after each render.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls.Simple;

public partial class EmployeeFoodOrderHistoryControl : ReactiveUserControl<IEmployeeFoodOrderHistoryViewModel>
{
    public EmployeeFoodOrderHistoryControl()
    {
        this.InitializeComponent();
        // Star sizing splits histOrd's top grid 9:1, so 500 px of width gives columns of 450 and
        // 50.
        histOrd.GridTop.ColumnDefinitions = new Avalonia.Controls.ColumnDefinitions("9*,1*");
        // Both subscriptions are disposed when the control is deactivated, so a detached control
        // stops reacting to its view model.
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            // Updated only acts as a trigger; its value is ignored and HistoryOrders is read again
            // each time, including on the initial value WhenAnyValue emits.
            this.WhenAnyValue(vm => vm.ViewModel.Updated)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ =>
                {
                    var vm = DataContext as IEmployeeFoodOrderHistoryViewModel;
                    histOrd.DataContext = vm!.HistoryOrders;
                })
                .DisposeWith(disposable);
        });
    }
    
    #region Overrides
    /// <summary>
    /// The base render runs first, then the stamp is recorded, once per render pass; sealed, so
    /// subclasses cannot change this order.
    /// </summary>
    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        
        RenderingMeasureExtension.AddStamp();
    }
    #endregion
}
