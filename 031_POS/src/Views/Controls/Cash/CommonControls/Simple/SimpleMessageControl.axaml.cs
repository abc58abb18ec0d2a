/*
 * Mirrors a message view model on screen: while active, the control's visibility follows the view
 * model's IsVisible and lsbOrders shows its Positions, with both updates moved to the UI thread;
 * each render also adds a measurement stamp.
 */
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using Avalonia.Styling;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using POS.Views.Interfaces;
using POS.Models.Extensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia;
using Avalonia.Controls.Primitives;

namespace POS.Views.Controls.Cash.CommonControls.Simple;
public partial class SimpleMessageControl : ReactiveUserControl<ISimpleMessageViewModel>
{
    public SimpleMessageControl()
    {
        InitializeComponent();

        // The bindings exist only while the view is active, and DisposeWith removes them on
        // deactivation so a detached control stops receiving updates.
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel.Positions)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lsbOrders.ItemsSource)
                .DisposeWith(disposable);
        });
    }

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        // Runs after the base drawing, once per render pass.
        RenderingMeasureExtension.AddStamp();
    }
}
