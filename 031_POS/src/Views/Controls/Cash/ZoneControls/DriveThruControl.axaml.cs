/*
 * Keeps a drive-thru zone panel in step with its view model. On activation it subscribes to the
 * view model's visibility, its Updated signal and its cash style's Updated signal, and handles
 * each on the UI thread. A full update copies the panel's visibility, rebinds the five navigation
 * buttons and up to four check slots, and reapplies layout. A style change only reapplies layout,
 * which places the buttons and check slots in grid columns depending on whether the add-button
 * panel is on the left. Most setters compare the current value first, so unchanged values are not
 * written again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using POS.Views.Controls.Cash.CommonControls;
using Avalonia.Media;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.ZoneControls
{
    public partial class DriveThruControl : ReactiveUserControl<IDriveThruViewModel>
    {
        public DriveThruControl()
        {
            this.InitializeComponent();
            // Every subscription is tied to the activation scope through DisposeWith, so
            // deactivating the control ends it and reactivating it does not stack duplicate
            // handlers.
            this.WhenActivated(disposable =>
            {
                // WhenAnyValue emits the current value as soon as it is subscribed, so visibility
                // is synced at activation and not only on later changes.
                this.WhenAnyValue(x => x.ViewModel.IsVisible)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(c =>
                    {
                        if (IsVisible != c) IsVisible = c;
                    }).DisposeWith(disposable);
                // The value of Updated is ignored; any change to it is treated as a signal to
                // rebuild the whole panel.
                this.WhenAnyValue(x => x.ViewModel.Updated)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => Update()).DisposeWith(disposable);
                // A style change touches only grid placement, so it skips the rebinding and
                // visibility work that Update does.
                this.WhenAnyValue(x => x.ViewModel.CashStyle.Updated)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ =>
                    {
                        UpdateBtns();
                        SetBlock();
                    }).DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Chooses one of two column sets for the buttons: 0 to 4 when the add-button panel is on
        /// the left, or 10 to 14 otherwise. Only btnPrevious is checked, on the assumption that all
        /// five buttons always move together.
        /// </summary>
        private void UpdateBtns()
        {
            if (DataContext is IDriveThruViewModel vm)
            {
                // The comparison is exact and case-sensitive, so any other value, including null,
                // selects the 10 to 14 set.
                if (vm.CashStyle.PositionPanelAddBtns == "Left")
                {
                    if (btnPrevious.GetValue(Grid.ColumnProperty) != 0)
                    {
                        btnPrevious.SetValue(Grid.ColumnProperty, 0);
                        btnNext.SetValue(Grid.ColumnProperty, 1);
                        btnReload.SetValue(Grid.ColumnProperty, 2);
                        btnSearch.SetValue(Grid.ColumnProperty, 3);
                        btnExit.SetValue(Grid.ColumnProperty, 4);
                    }
                }
                else
                {
                    if (btnPrevious.GetValue(Grid.ColumnProperty) != 10)
                    {
                        btnPrevious.SetValue(Grid.ColumnProperty, 10);
                        btnNext.SetValue(Grid.ColumnProperty, 11);
                        btnReload.SetValue(Grid.ColumnProperty, 12);
                        btnSearch.SetValue(Grid.ColumnProperty, 13);
                        btnExit.SetValue(Grid.ColumnProperty, 14);
                    }
                }
            }
        }

        /// <summary>
        /// Reads DataContext, not the ViewModel property, and applies visibility, layout, button
        /// bindings and check-slot bindings in that order.
        /// </summary>
        private void Update()
        {
            if (DataContext is IDriveThruViewModel vm)
            {
                if (IsVisible != vm.IsVisible)
                {
                    IsVisible = vm.IsVisible;
                }

                UpdateBtns();
                SetBlock();

                // Each button gets its own view-model object as DataContext, so the button's inner
                // bindings resolve against that object.
                if (btnPrevious.DataContext != vm.PreviousButton)
                {
                    btnPrevious.DataContext = vm.PreviousButton;
                }

                if (btnNext.DataContext != vm.NextButton)
                {
                    btnNext.DataContext = vm.NextButton;
                }

                if (btnReload.DataContext != vm.ReloadButton)
                {
                    btnReload.DataContext = vm.ReloadButton;
                }

                if (btnSearch.DataContext != vm.SearchButton)
                {
                    btnSearch.DataContext = vm.SearchButton;
                }

                if (btnExit.DataContext != vm.ExitButton)
                {
                    btnExit.DataContext = vm.ExitButton;
                }

                // Slot n is hidden when the list has fewer than n entries or entry n is null. For
                // example, with two checks, cfoThird and cfoFourth are hidden, and cfoFirst and
                // cfoSecond are bound to entries 0 and 1. The else branch only rebinds the slot.
                if (vm.Checks.Count < 1 || vm.Checks[0] == null)
                {
                    if (cfoFirst.IsVisible)
                    {
                        cfoFirst.IsVisible = false;
                    }
                }
                else
                {
                    if (cfoFirst.DataContext != vm.Checks[0])
                    {
                        cfoFirst.DataContext = vm.Checks[0];
                    }
                }

                if (vm.Checks.Count < 2 || vm.Checks[1] == null)
                {
                    if (cfoSecond.IsVisible)
                    {
                        cfoSecond.IsVisible = false;
                    }
                }
                else
                {
                    if (cfoSecond.DataContext != vm.Checks[1])
                    {
                        cfoSecond.DataContext = vm.Checks[1];
                    }
                }

                if (vm.Checks.Count < 3 || vm.Checks[2] == null)
                {
                    if (cfoThird.IsVisible)
                    {
                        cfoThird.IsVisible = false;
                    }
                }
                else
                {
                    if (cfoThird.DataContext != vm.Checks[2])
                    {
                        cfoThird.DataContext = vm.Checks[2];
                    }
                }

                if (vm.Checks.Count < 4 || vm.Checks[3] == null)
                {
                    if (cfoFourth.IsVisible)
                    {
                        cfoFourth.IsVisible = false;
                    }
                }
                else
                {
                    if (cfoFourth.DataContext != vm.Checks[3])
                    {
                        cfoFourth.DataContext = vm.Checks[3];
                    }
                }
            }
            else
            {
                // If the DataContext is not a drive-thru view model, the panel is simply hidden.
                if (IsVisible)
                {
                    IsVisible = false;
                }
            }
        }
        
        /// <summary>
        /// Lays the four check slots out in two columns. With the add-button panel on the left, the
        /// first and third slots go in column 1 and the second and fourth in column 0; otherwise
        /// these are mirrored. Only cfoFirst is checked to decide whether anything has to move.
        /// </summary>
        private void SetBlock()
        {
            if (DataContext is IDriveThruViewModel vm)
            {
                if (vm.CashStyle.PositionPanelAddBtns == "Left")
                {
                    if (cfoFirst.GetValue(Grid.ColumnProperty) != 1)
                    {
                        cfoFirst.SetValue(Grid.ColumnProperty, 1);
                        cfoSecond.SetValue(Grid.ColumnProperty, 0);
                        cfoThird.SetValue(Grid.ColumnProperty, 1);
                        cfoFourth.SetValue(Grid.ColumnProperty, 0);
                    }
                }
                else
                {
                    if (cfoFirst.GetValue(Grid.ColumnProperty) != 0)
                    {
                        cfoFirst.SetValue(Grid.ColumnProperty, 0);
                        cfoSecond.SetValue(Grid.ColumnProperty, 1);
                        cfoThird.SetValue(Grid.ColumnProperty, 0);
                        cfoFourth.SetValue(Grid.ColumnProperty, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Sealed, so subclasses cannot drop the stamp. The stamp is recorded after the base
        /// drawing finishes, once for each render pass.
        /// </summary>
        public sealed override void Render(DrawingContext context)
        {
            base.Render(context);
            RenderingMeasureExtension.AddStamp();
        }
    }
}
