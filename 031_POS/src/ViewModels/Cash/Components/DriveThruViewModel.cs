/*
 * Mirrors a window's drive-thru zone into bindable state for the cash screen. ManualUpdate reads
 * IWindowInfo.DriveThruInfo, copies its visibility and selected index, matches the Checks list to
 * the incoming checks by position, and refreshes or creates the five navigation buttons. Child
 * view models are kept across calls and updated in place, and the two factories passed to the
 * constructor are the only source of new ones. Every bindable property raises change notifications
 * through ReactiveUI except CashStyle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using POS.ViewModels.Interfaces;
using POS.Models.Interfaces;
using FrontLightning.Common.Enums;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components
{
    public class DriveThruViewModel : ReactiveUI.ReactiveObject, IDriveThruViewModel
    {
        private readonly ICheckForOrderFactory checkForOrderFactory;
        private readonly IButtonContentFactory buttonCoreFactory;

        #region Private Fields

        /// <summary>
        /// Copied as-is from DriveThruInfo.SelectedIndex, including null; it is not checked against
        /// the number of entries in Checks.
        /// </summary>
        private int? selectedIndex;

        /// <summary>
        /// Entries are matched to incoming checks by position and are never removed, so the list
        /// only grows; surplus entries are cleared with a null update instead.
        /// </summary>
        private List<ICheckForOrderViewModel> checks = new List<ICheckForOrderViewModel>();
        public List<ICheckForOrderViewModel> Checks { get => checks; set => this.RaiseAndSetIfChanged(ref checks, value); }

        public int? SelectedIndex { get => selectedIndex; set => this.RaiseAndSetIfChanged(ref selectedIndex, value); }

        private IButtonContentViewModel nextButton;
        public IButtonContentViewModel NextButton { get => nextButton; set => this.RaiseAndSetIfChanged(ref nextButton, value); }

        private IButtonContentViewModel previousButton;
        public IButtonContentViewModel PreviousButton { get => previousButton; set => this.RaiseAndSetIfChanged(ref previousButton, value); }

        private IButtonContentViewModel reloadButton;
        public IButtonContentViewModel ReloadButton { get => reloadButton; set => this.RaiseAndSetIfChanged(ref reloadButton, value); }

        private IButtonContentViewModel searchButton;
        public IButtonContentViewModel SearchButton { get => searchButton; set => this.RaiseAndSetIfChanged(ref searchButton, value); }

        private IButtonContentViewModel exitButton;
        public IButtonContentViewModel ExitButton { get => exitButton; set => this.RaiseAndSetIfChanged(ref exitButton, value); }

        private bool isVisible;
        private DateTime updated;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the factories and the style; no check or button view models exist until
        /// ManualUpdate receives drive-thru data.
        /// </summary>
        public DriveThruViewModel(ICashStyleViewModel cashStyle,
            IButtonContentFactory buttonCoreFactory,
            ICheckForOrderFactory checkForOrderFactory)
        {
            this.buttonCoreFactory = buttonCoreFactory;
            this.checkForOrderFactory = checkForOrderFactory;

            CashStyle = cashStyle;
        }
        #endregion

        #region Public Methods

        public void ManualUpdate(IWindowInfo window)
        {
            // Without drive-thru data only visibility is turned off; checks, buttons,
            // SelectedIndex and Updated keep their last values.
            if (window.DriveThruInfo != null)
            {
                IsVisible = window.DriveThruInfo.IsVisible;

                SelectedIndex = window.DriveThruInfo.SelectedIndex;

                // Starting at -1 lets i hold the current check's index after the increment at the
                // top of the loop.
                var i = -1;
                foreach (var check in window.DriveThruInfo.Checks)
                {
                    i++;
                    // An existing entry at this index is reused and refreshed; only indices beyond
                    // the current list size get a new view model from the factory.
                    if (Checks.Count > i)
                    {
                        Checks[i].ManualUpdate(check);
                    }
                    else
                    {
                        Checks.Add(checkForOrderFactory.Create(check));
                    }
                }
                // After this increment i equals the number of incoming checks. For example, 3
                // incoming checks and 5 existing entries give i = 3, so entries 3 and 4 are
                // cleared, and an empty incoming list clears every entry.
                i++;
                if (i < Checks.Count)
                {
                    for (int x = i; x < Checks.Count; x++)
                    {
                        // Passing null resets the leftover entry rather than removing it, so list
                        // positions stay the same between updates.
                        Checks[x].ManualUpdate(null);
                    }
                }

                // The same pattern repeats for each button: an existing view model is refreshed in
                // place even when the new definition is null, and one is created only when none
                // exists yet and a definition is present.
                if (PreviousButton != null)
                {
                    PreviousButton.ManualUpdate(window.DriveThruInfo.PreviousButton, window);
                }
                else if (window.DriveThruInfo.PreviousButton != null)
                {
                    PreviousButton = buttonCoreFactory.Create(window.DriveThruInfo.PreviousButton, window);
                }
                // Forced after the create or update, so the button acts as a position selection
                // whatever action type the window definition carried.
                if (PreviousButton != null && PreviousButton.ActionType != InputType.SelectPosition)
                {
                    PreviousButton.ActionType = InputType.SelectPosition;
                }


                if (NextButton != null)
                {
                    NextButton.ManualUpdate(window.DriveThruInfo.NextButton, window);
                }
                else if (window.DriveThruInfo.NextButton != null)
                {
                    NextButton = buttonCoreFactory.Create(window.DriveThruInfo.NextButton, window);
                }
                if (NextButton != null && NextButton.ActionType != InputType.SelectPosition)
                {
                    NextButton.ActionType = InputType.SelectPosition;
                }

                if (ReloadButton != null)
                {
                    ReloadButton.ActionType = InputType.SelectPosition;
                    ReloadButton.ManualUpdate(window.DriveThruInfo.ReloadButton, window);
                }
                else if (window.DriveThruInfo.ReloadButton != null)
                {
                    ReloadButton = buttonCoreFactory.Create(window.DriveThruInfo.ReloadButton, window);
                }
                if (ReloadButton != null && ReloadButton.ActionType != InputType.SelectPosition)
                {
                    ReloadButton.ActionType = InputType.SelectPosition;
                }

                if (SearchButton != null)
                {
                    SearchButton.ManualUpdate(window.DriveThruInfo.SearchButton, window);
                }
                else if (window.DriveThruInfo.SearchButton != null)
                {
                    SearchButton = buttonCoreFactory.Create(window.DriveThruInfo.SearchButton, window);
                }
                if (SearchButton != null && SearchButton.ActionType != InputType.SelectPosition)
                {
                    SearchButton.ActionType = InputType.SelectPosition;
                }

                if (ExitButton != null)
                {
                    ExitButton.ManualUpdate(window.DriveThruInfo.ExitButton, window);
                }
                else if (window.DriveThruInfo.ExitButton != null)
                {
                    ExitButton = buttonCoreFactory.Create(window.DriveThruInfo.ExitButton, window);
                }
                if (ExitButton != null && ExitButton.ActionType != InputType.SelectPosition)
                {
                    ExitButton.ActionType = InputType.SelectPosition;
                }

                // DateTime.Now differs between calls, so this raises a change notification on
                // almost every successful update, even when no other property changed.
                Updated = DateTime.Now;
            }
            else
            {
                IsVisible = false;
            }
        }
        #endregion

        #region IDriveThruViewModel Members


        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }
        public DateTime Updated { get => updated; set => this.RaiseAndSetIfChanged(ref updated, value); }
        /// <summary>
        /// Plain auto-property without change notification; the constructor sets it and nothing
        /// else in this class reads it.
        /// </summary>
        public ICashStyleViewModel CashStyle { get; set; }

        #endregion
    }
}
