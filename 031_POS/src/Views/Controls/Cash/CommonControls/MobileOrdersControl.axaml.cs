/*
 * A view for a list of mobile orders: on activation it mirrors the view model's visibility and,
 * each time the view model's Updated value changes, copies the up and down buttons, up to six
 * orders and an optional message into named child controls on the UI thread. Each child takes its
 * own DataContext, so the layout only decides where each part appears. Every render also calls a
 * static measurement stamp.
 */
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using POS.Views.Controls.Cash.CommonControls.Simple;
using Avalonia.Media;
using Avalonia.Markup.Xaml;
using POS.Models.Extensions;

namespace POS.Views.Controls.Cash.CommonControls
{
    public partial class MobileOrdersControl : ReactiveUserControl<IMobileOrdersViewModel>
    {

        public MobileOrdersControl()
        {
            InitializeComponent();

            // Both subscriptions are added to the activation disposable, so they end when the
            // control is deactivated and are created again when it is next activated.
            this.WhenActivated(disposable =>
            {
                // ObserveOn moves each value onto the UI thread before it is written to the
                // control's IsVisible.
                this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                     .ObserveOn(RxApp.MainThreadScheduler)
                     .BindTo(this, x => x.IsVisible)
                     .DisposeWith(disposable);

                // The value of Updated is ignored, so it only acts as a trigger. WhenAnyValue also
                // emits the current value on subscribe, so the view refills once on each
                // activation.
                this.WhenAnyValue(x => x.ViewModel.Updated)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => 
                    {
                        // This is null when DataContext is not an IMobileOrdersViewModel, and the
                        // else branch below handles that case.
                        var vm = DataContext as IMobileOrdersViewModel;
                        if (vm != null)
                        {
                            // The compare is by reference, so a DataContext that already holds the
                            // same object is not set again.
                            if (btnUp.DataContext != vm.UpButton)
                            {
                                btnUp.DataContext = vm.UpButton;
                            }
                            if (btnDown.DataContext != vm.DownButton)
                            {
                                btnDown.DataContext = vm.DownButton;
                            }
                            // When Orders is null, the six order slots keep whatever they showed
                            // before.
                            if (vm.Orders != null)
                            {
                                // There are only six rows, so only Orders[0] to Orders[5] are
                                // shown, each slot showing again when it gets an order. An index at
                                // or past Count clears that slot's DataContext and hides the slot.
                                if (vm.Orders.Count > 0 && mocOrder0.DataContext != vm.Orders[0])
                                {
                                    mocOrder0.DataContext = vm.Orders[0];
                                    mocOrder0.IsVisible = true;
                                }
                                else if (vm.Orders.Count <= 0) { mocOrder0.DataContext = null; mocOrder0.IsVisible = false; }
                                // With Count 3, slots 0 to 2 take their orders and slots 3 to 5
                                // are cleared. A slot that already holds its order matches neither
                                // branch, so its visibility stays as it was.
                                if (vm.Orders.Count > 1 && mocOrder1.DataContext != vm.Orders[1])
                                {
                                    mocOrder1.DataContext = vm.Orders[1];
                                    mocOrder1.IsVisible = true;
                                }
                                else if (vm.Orders.Count <= 1) { mocOrder1.DataContext = null; mocOrder1.IsVisible = false; }
                                if (vm.Orders.Count > 2 && mocOrder2.DataContext != vm.Orders[2])
                                {
                                    mocOrder2.DataContext = vm.Orders[2];
                                    mocOrder2.IsVisible = true;
                                }
                                else if (vm.Orders.Count <= 2) { mocOrder2.DataContext = null; mocOrder2.IsVisible = false; }
                                if (vm.Orders.Count > 3 && mocOrder3.DataContext != vm.Orders[3])
                                {
                                    mocOrder3.DataContext = vm.Orders[3];
                                    mocOrder3.IsVisible = true;
                                }
                                else if (vm.Orders.Count <= 3) { mocOrder3.DataContext = null; mocOrder3.IsVisible = false; }
                                if (vm.Orders.Count > 4 && mocOrder4.DataContext != vm.Orders[4])
                                {
                                    mocOrder4.DataContext = vm.Orders[4];
                                    mocOrder4.IsVisible = true;
                                }
                                else if (vm.Orders.Count <= 4) { mocOrder4.DataContext = null; mocOrder4.IsVisible = false; }
                                if (vm.Orders.Count > 5 && mocOrder5.DataContext != vm.Orders[5])
                                {
                                    mocOrder5.DataContext = vm.Orders[5];
                                    mocOrder5.IsVisible = true;
                                }
                                else if (vm.Orders.Count <= 5) { mocOrder5.DataContext = null; mocOrder5.IsVisible = false; }
                            }
                            // An empty message shows the order grid. Any text replaces the grid
                            // with the label.
                            if (string.IsNullOrEmpty(vm.Message))
                            {
                                lbMessage.IsVisible = false;
                                grOrders.IsVisible = true;
                            }
                            else
                            {
                                lbMessage.Content = vm.Message;
                                grOrders.IsVisible = false;
                                lbMessage.IsVisible = true;
                            }
                        }
                        else if (IsVisible)
                        {
                            // With no usable view model the control hides itself, and it only
                            // writes when it is still visible.
                            IsVisible = false;
                        }
                    })
                    .DisposeWith(disposable);

            });

        }

        /// <summary>
        /// Sealed, so subclasses can't drop the stamp. The base drawing runs first, then AddStamp
        /// is called on every render pass.
        /// </summary>
        public sealed override void Render(DrawingContext context)
        {
            base.Render(context);
            RenderingMeasureExtension.AddStamp();
        }
    }
}
