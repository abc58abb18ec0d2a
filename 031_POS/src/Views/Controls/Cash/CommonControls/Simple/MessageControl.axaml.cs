/*
 * Displays a view model's message. While the control is active, the view model's visibility and
 * text are copied onto the control and its main label on the UI thread. Each render pass also
 * records a stamp.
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

public partial class MessageControl : ReactiveUserControl<IMessageViewModel>
{
    public MessageControl()
    {
        this.InitializeComponent();

        // The bindings are disposed on deactivation and set up again on the next activation, so a
        // detached control stops tracking its view model.
        this.WhenActivated(disposable =>
        {
            // Marshalled to the main scheduler because changes may come from other threads, and UI
            // properties must be set on the UI thread.
            this.WhenAnyValue(vm => vm.ViewModel!.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.IsVisible)
                .DisposeWith(disposable);

            this.WhenAnyValue(vm => vm.ViewModel!.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.lbMain.Text)
                .DisposeWith(disposable);
        });
    }

    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        // Runs after the base drawing on every render pass.
        RenderingMeasureExtension.AddStamp();
    }
}
