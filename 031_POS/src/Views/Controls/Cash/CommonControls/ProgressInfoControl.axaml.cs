/*
 * Binds a progress view model to this control on activation, with each update applied on the main
 * thread. The view model's visibility shows or hides the whole control, and its active flag shows
 * or hides the inner progress grid. Its report date fills the date label.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using ReactiveUI;
using System.Reactive.Disposables;
using POS.ViewModels.Interfaces;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Avalonia.Media;
using POS.Models.Extensions;

namespace POS.Views.Controls.Cash.CommonControls;

public partial class ProgressInfoControl : ReactiveUserControl<IProgressViewModel>
{
    public ProgressInfoControl()
    {
        InitializeComponent();

        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel.IsVisible).ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.IsActive).ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.gridProgress.IsVisible)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.ReportDate).ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbReportDate.Content)
                .DisposeWith(disposable);
        });
    }

    /// <summary>
    /// Records a render stamp after each base render, as the document progress control also does.
    /// </summary>
    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
}
