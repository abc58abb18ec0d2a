/*
 * Shows the button grid of the first visible button view model held by the main-buttons view
 * model, and refreshes it whenever that view model's Updated value changes. Each button view model
 * gets one BtnsGridControl, which is created on first use, added to pnlMain and reused later, and
 * all other grids are hidden. The whole control is hidden when no button view model is visible,
 * the outer view model is hidden, or ControlInfos is null.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.ReactiveUI;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using POS.Views.Controls.Cash.CommonControls;
using ReactiveUI;

namespace POS.Views.Controls.Cash.ZoneControls
{
    public partial class BtnsUniversalControl : ReactiveUserControl<IMainBtnsBaseViewModels>
    {
                public BtnsUniversalControl()
        {
            InitializeComponent();
            this.WhenActivated(disposable =>
            {
                // Handling runs on the UI thread because it adds children and changes visibility,
                // and the subscription is disposed when the control deactivates.
                this.WhenAnyValue(x => x.ViewModel.Updated)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => UpdatedChanged())
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Grids are kept per view model across updates and are never removed, so pnlMain only
        /// grows.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<IMainBtnsViewModel, BtnsGridControl> gridsForVm =
           new System.Collections.Generic.Dictionary<IMainBtnsViewModel, BtnsGridControl>();

        private void UpdatedChanged()
        {
            var isVisible = false;

            if(DataContext is IMainBtnsBaseViewModels vm)
            {
                var firstVisibleVM = vm.BtnsViewModels.FirstOrDefault(c => c.IsVisible);
                if (firstVisibleVM != null)
                {
                    var grid = GetGrid(firstVisibleVM);
                    // Other grids are hidden even when the checks below then hide the whole
                    // control.
                    HideOtherGrids(grid);
                    if (vm.IsVisible && firstVisibleVM.ControlInfos != null)
                    {
                        // The grid is only refreshed while it will be shown.
                        grid.UpdateBtns(firstVisibleVM);
                        isVisible = true;
                    }
                }
            }

            SwitchVisibleTo(isVisible);
        }

        private void HideOtherGrids(BtnsGridControl grid)
        {
            foreach (var btnsGridControl in gridsForVm)
            {
                if(btnsGridControl.Value!=grid)
                    btnsGridControl.Value.IsVisible = false;
            }
        }

        private BtnsGridControl GetGrid(IMainBtnsViewModel firstVisibleVM)
        {
            if (gridsForVm.ContainsKey(firstVisibleVM))
                return gridsForVm[firstVisibleVM];

            var btnsGridControl = new BtnsGridControl();
            pnlMain.Children.Add(btnsGridControl);
            gridsForVm.Add(firstVisibleVM,btnsGridControl);
            return btnsGridControl;
        }

        private void SwitchVisibleTo(bool visible)
        {
            if(IsVisible != visible)
                IsVisible = visible;
        }

        public sealed override void Render(Avalonia.Media.DrawingContext context)
        {    
            base.Render(context);
            RenderingMeasureExtension.AddStamp();
        }
    }
}
