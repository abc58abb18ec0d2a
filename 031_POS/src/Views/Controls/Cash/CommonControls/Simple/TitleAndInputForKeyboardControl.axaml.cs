/*
 * Displays a title and an input value from the view model. It also gives two child buttons their
 * own view models whenever the view model's Updated value changes. All subscriptions exist only
 * while the control is active and deliver on the main thread. Each render records a stamp.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using Avalonia.ReactiveUI;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;


namespace POS.Views.Controls.Cash.CommonControls.Simple
{
    public partial class TitleAndInputForKeyboardControl : ReactiveUserControl<ITitleAndInputForKeyboardViewModel>
    {
        #region Конструктор


        public TitleAndInputForKeyboardControl()
        {
            this.InitializeComponent();
            this.WhenActivated(disposable =>
            {
                // WhenAnyValue also emits the current value on subscription, so the buttons are
                // wired once at activation as well as on every later Updated change.
                this.WhenAnyValue(vm => vm.ViewModel.Updated)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => UpdateState())
                    .DisposeWith(disposable);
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

        private void UpdateState()
        {
            var m = DataContext as ITitleAndInputForKeyboardViewModel;
            // If DataContext is null or another type, the buttons keep whatever DataContext they
            // already had.
            if (m == null) return;

            // Both buttons are looked up by their XAML names.
            this.FindControl<TopBtnControl>("btnTelef").DataContext = m.Telef;
            this.FindControl<TopBtnControl>("btnEmail").DataContext = m.Email;
        }

        #endregion

        /// <summary>
        /// The stamp is taken after the base control has drawn.
        /// </summary>
        public sealed override void Render(Avalonia.Media.DrawingContext context)
        {
            base.Render(context);
            RenderingMeasureExtension.AddStamp();
        }
    }
}
