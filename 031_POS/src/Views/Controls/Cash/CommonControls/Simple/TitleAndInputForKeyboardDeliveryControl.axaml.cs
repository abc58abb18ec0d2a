/*
 * Shows a title and an input value as labels, and hides the whole control when the view model's
 * IsVisible is false. Each property is bound one way on the main thread while the control is
 * active. The subscriptions are disposed on deactivation. Render records a stamp after each
 * drawing pass.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables.Fluent;
using System.Reactive.Linq;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls.Simple;

public partial class TitleAndInputForKeyboardDeliveryControl
    : ReactiveUserControl<ITitleAndInputForKeyboardDeliveryViewModel>
{
    public TitleAndInputForKeyboardDeliveryControl()
    {
        InitializeComponent();
        this.WhenActivated(disposable =>
        {
            // Because this path goes through ViewModel, it emits when the view model is replaced
            // as well as when the property changes.
            this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);
            this.WhenAnyValue(vm => vm.ViewModel.Title)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbTitle.Content)
                .DisposeWith(disposable);
            this.WhenAnyValue(vm => vm.ViewModel.Input)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbInput.Content)
                .DisposeWith(disposable);
        });

    }

    public sealed override void Render(Avalonia.Media.DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
}
