/*
 * Mirrors the plain message control for a scrollable view model. While the control is active, its
 * visibility and its main label's text follow the view model and are updated on the UI thread.
 * Every render also records a stamp.
 */
using ReactiveUI;
using Avalonia.ReactiveUI;
using Avalonia.Controls;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using POS.ViewModels.Interfaces;
using POS.Models.Extensions;
using Avalonia.Media;

namespace POS.Views.Controls.Cash.CommonControls.Simple;

public partial class MessageScrollableControl : ReactiveUserControl<IMessageScrollableViewModel>
{
    public MessageScrollableControl()
    {
        this.InitializeComponent();

        // Everything registered here is disposed when the control deactivates, so the
        // subscriptions live only while it is shown.
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel!.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            // The text is marshalled to the main scheduler before it reaches the label, which may
            // only be changed on the UI thread.
            this.WhenAnyValue(vm => vm.ViewModel!.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbMain.Text)
                .DisposeWith(disposable);
        });
    }

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
}
