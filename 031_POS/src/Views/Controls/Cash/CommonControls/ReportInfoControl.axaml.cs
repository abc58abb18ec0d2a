/*
 * Shows a report panel whose own visibility, inner gridReport visibility and lbReportDate label
 * each follow one view-model property while the control is active; each render is followed by a
 * RenderingMeasureExtension.AddStamp call.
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

public partial class ReportInfoControl : ReactiveUserControl<IReportViewModel>
{
    public ReportInfoControl()
    {
        InitializeComponent();
        // Bindings are disposed on deactivation and marshalled to the main thread, since Avalonia
        // properties must be set on the UI thread.
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            // IsActive drives only the inner grid, so the control can stay visible while its
            // report grid is hidden.
            this.WhenAnyValue(vm => vm.ViewModel.IsActive)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.gridReport.IsVisible)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.ReportDate)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbReportDate.Content)
                .DisposeWith(disposable);
        });
    }

    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        // Sealing keeps subclasses from dropping this call after base rendering.
        RenderingMeasureExtension.AddStamp();
    }
}
