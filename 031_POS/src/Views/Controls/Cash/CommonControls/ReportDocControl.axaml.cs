/*
 * Shows a report document by mirroring the view model's IsVisible, Text and Name onto the control,
 * its txtDocum box and its lblTitul label while the control is active, and calls
 * RenderingMeasureExtension.AddStamp after each render.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace POS.Views.Controls.Cash.CommonControls;

public partial class ReportDocControl : ReactiveUserControl<IReportDocViewModel>
{
    public ReportDocControl()
    {
        InitializeComponent();
        // Subscriptions join the activation disposable, so they stop when the control is
        // deactivated; each observes on the main thread because Avalonia properties must be set on
        // the UI thread.
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);
            this.WhenAnyValue(vm => vm.ViewModel.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.txtDocum.Text)
                .DisposeWith(disposable);
            this.WhenAnyValue(vm => vm.ViewModel.Name)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lblTitul.Content)
                .DisposeWith(disposable);
        });
    }

    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        // Sealing keeps subclasses from skipping this call after base rendering.
        RenderingMeasureExtension.AddStamp();
    }
}
