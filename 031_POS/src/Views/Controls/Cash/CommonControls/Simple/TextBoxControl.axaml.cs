/*
 * Shows a view model's text in a label and mirrors its visibility onto the control. While the
 * control is active, changes to the view model's IsVisible and Text are moved to the UI thread and
 * applied to the control and its label. The bindings are disposed when the control is deactivated.
 * Each render also records a stamp.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using Avalonia.ReactiveUI;
using Avalonia.Markup.Xaml;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;


namespace POS.Views.Controls.Cash.CommonControls.Simple
{
    public partial class TextBoxControl : ReactiveUserControl<ITextBoxViewModel>
    {
        #region Конструктор


        public TextBoxControl()
        {
            this.InitializeComponent();
            // The bindings exist only between activation and deactivation.
            this.WhenActivated(disposable =>
            {
                this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .BindTo(this, v => v.IsVisible)
                    .DisposeWith(disposable);
                this.WhenAnyValue(vm => vm.ViewModel.Text)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .BindTo(this, v => v.lbMain.Content)
                    .DisposeWith(disposable);
            });
        }

        public sealed override void Render(Avalonia.Media.DrawingContext context)
        {
            base.Render(context);
            // The stamp is taken after the base control has drawn.
            RenderingMeasureExtension.AddStamp();
        }

        #endregion
    }
}
