/*
 * Projects the history-orders zone of a window into bindable state. ManualUpdate delegates to
 * Update, which works out visibility, formats a one-based page label, refills positions through
 * the position factory and rebuilds the previous and next buttons. Values come from
 * IWindowInfo.HistoryOrders and are refreshed only when that data exists and ShowHistoryZoneB is
 * set. Otherwise the earlier values stay and only visibility changes.
 */
using System.Collections.Generic;
using POS.ViewModels.Interfaces;
using POS.Models.Interfaces;
using FrontLightning.Common.Enums;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components
{
    public class HistoryOrdersViewModel : ReactiveUI.ReactiveObject, IHistoryOrdersViewModel
    {
        private readonly IButtonContentFactory buttonCoreFactory;
        private readonly IOrderHistoryPositionFactory positionsFactory;

        #region Private Fields

        private List<IOrderHistoryPositionViewModel> positions = new List<IOrderHistoryPositionViewModel>();
        public List<IOrderHistoryPositionViewModel> Positions { get => positions; set => this.RaiseAndSetIfChanged(ref positions, value); }

        private IButtonContentViewModel nextButton;
        public IButtonContentViewModel NextButton { get => nextButton; set => this.RaiseAndSetIfChanged(ref nextButton, value); }

        private IButtonContentViewModel previousButton;
        public IButtonContentViewModel PreviousButton { get => previousButton; set => this.RaiseAndSetIfChanged(ref previousButton, value); }

        private string infoLeft = string.Empty;
        public string InfoLeft { get => infoLeft; set => this.RaiseAndSetIfChanged(ref infoLeft, value); }

        private string infoCenter = string.Empty;
        public string InfoCenter { get => infoCenter; set => this.RaiseAndSetIfChanged(ref infoCenter, value); }

        private string infoRight = string.Empty;
        public string InfoRight { get => infoRight; set => this.RaiseAndSetIfChanged(ref infoRight, value); }

        private bool isVisible;
        /// <summary>
        /// Holds the one-based "current/total" label, or an empty string when no order is selected.
        /// </summary>
        private string page = string.Empty;
        #endregion

        #region Constructors

        public HistoryOrdersViewModel(IButtonContentFactory buttonCoreFactory, IOrderHistoryPositionFactory positionsFactory)
        {
            this.buttonCoreFactory = buttonCoreFactory;
            this.positionsFactory = positionsFactory;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// forceVisibility lets the caller show the zone even when the window data hides it or is
        /// absent.
        /// </summary>
        public void ManualUpdate(IWindowInfo window, bool forceVisibility)
        {
            Update(window, forceVisibility);
        }

        private void Update(IWindowInfo window, bool forceVisibility = false)
        {
            // This local shadows the field; it is assigned through the property at the end, so a
            // change notification is raised.
            bool isVisible = forceVisibility;
            if (window.HistoryOrders != null
                && window.ShowHistoryZoneB)
            {
                // The non-short-circuit | on two bools gives the same result as ||: the zone is
                // shown unless it is hidden, or whenever visibility is forced.
                isVisible = !window.HistoryOrders.IsHidden | forceVisibility;

                // SelectedOrder is zero-based. SelectedOrder 2 with 5 orders gives "3/5", a null
                // Orders array gives "3/0", and -1 gives an empty label.
                Page = window.HistoryOrders.SelectedOrder != -1
                        ? $"{window.HistoryOrders.SelectedOrder + 1}/{window.HistoryOrders.Orders?.Length ?? 0}"
                        : string.Empty;

                // The current list is handed to the factory, and whatever it returns replaces
                // Positions.
                Positions = positionsFactory.FillPositions(window, Positions);

                // Unlike the drive-thru zone, each button is rebuilt through the factory on every
                // update when it is defined; when a definition is absent, the previous button view
                // model is kept.
                if (window.HistoryOrders.PreviousButton != null)
                {
                    PreviousButton = buttonCoreFactory.Create(window.HistoryOrders.PreviousButton, window);
                    PreviousButton.ActionType = InputType.SelectHistoryOrder;
                }

                if (window.HistoryOrders.NextButton != null)
                {
                    NextButton = buttonCoreFactory.Create(window.HistoryOrders.NextButton, window);
                    NextButton.ActionType = InputType.SelectHistoryOrder;
                }

                InfoLeft = window.HistoryOrders.InfoLeft;
                InfoRight = window.HistoryOrders.InfoRight;
                InfoCenter = window.HistoryOrders.InfoCenter;
            }
            // Runs in both cases, so without history data, or with ShowHistoryZoneB off,
            // visibility comes from forceVisibility alone.
            IsVisible = isVisible;
        }
        #endregion

        #region IHistoryOrdersViewModel Members


        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }
        public string Page { get => page; set => this.RaiseAndSetIfChanged(ref page, value); }
        #endregion
    }
}
