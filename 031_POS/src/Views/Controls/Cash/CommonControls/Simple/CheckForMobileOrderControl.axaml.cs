/*
 * Shows or hides a mobile-order check panel and fills its position list from the view model, with
 * each reactive update moved onto the UI thread. Both subscriptions last only while the control is
 * active.
 */
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces;
using POS.Models.Extensions;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls.Simple
{
    public partial class CheckForMobileOrderControl : ReactiveUserControl<ICheckForMobileOrderViewModel>
    {
        public CheckForMobileOrderControl()
        {
            InitializeComponent();
            // Both subscriptions are disposed when the control deactivates, so they never outlive
            // the view.
            this.WhenActivated(disposable =>
            {
                this.WhenAnyValue(x => x.ViewModel.IsVisible)
               .ObserveOn(RxApp.MainThreadScheduler)
               .Subscribe(c =>
               {
                   if (IsVisible != c)
                       IsVisible = c;
               }).DisposeWith(disposable);

                // The value of Updated is ignored; any change triggers a full refresh.
                this.WhenAnyValue(x => x.ViewModel.Updated)
               .ObserveOn(RxApp.MainThreadScheduler)
               .Subscribe(_ =>
               {
                   Update();
               }).DisposeWith(disposable);
            });
        }
        void Update()
        {
            // When DataContext is not this view model type, the control is hidden.
            var vm = this.DataContext as ICheckForMobileOrderViewModel;
            if (vm != null)
            {
                if (IsVisible != vm.IsVisible)
                    IsVisible = vm.IsVisible;
                // ToList gives the list a fresh snapshot of the positions on each refresh.
                pcPositions.ItemsSource = vm.Positions.ToList();
            }
            else
            {
                if (IsVisible)
                    IsVisible = false;
            }
        }

        public override sealed void Render(Avalonia.Media.DrawingContext context)
        {
            base.Render(context);
            // Runs after base rendering, so a stamp is added once per rendered frame.
            RenderingMeasureExtension.AddStamp();
        }
    }
}
