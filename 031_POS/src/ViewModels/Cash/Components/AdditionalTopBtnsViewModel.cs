/*
 * Shows a one-row strip of extra header buttons through a shared button-grid view model.
 * ManualUpdate hands the window's top buttons to the grid as ten equal columns in a single row,
 * tagged as main header input, then mirrors the grid's visibility. The strip is hidden when the
 * window has no top buttons. Updated is stamped on each update, while Disabled hides the strip
 * without touching the grid or the timestamp.
 */
using ReactiveUI;
using System;
using POS.ViewModels.Interfaces;
using POS.Models.Interfaces;
using FrontLightning.Common.Enums;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Cash.Components
{
    public class AdditionalTopBtnsViewModel : ReactiveObject, IAdditionalTopBtnsViewModel
    {        
        private IMainBtnsViewModel btnsViewModel;
        public IMainBtnsViewModel BtnsViewModel { get => btnsViewModel; set => this.RaiseAndSetIfChanged(ref btnsViewModel, value); }

        private bool isVisible;
        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }

        private DateTime updated;
        public DateTime Updated { get => updated; set => this.RaiseAndSetIfChanged(ref updated, value); }

        /// <summary>
        /// Ten equal star columns paired with one star row give a single horizontal line of ten
        /// cells.
        /// </summary>
        private readonly string columns = "1*,1*,1*,1*,1*,1*,1*,1*,1*,1*";
        private readonly string rows = "1*";

        public AdditionalTopBtnsViewModel(IMainBtnsViewModel btnsViewModel)
        {
            this.btnsViewModel = btnsViewModel;
        }

        public void ManualUpdate(IWindowInfo window)
        {
            // The null check is on AdditionalTopButtons, the same top buttons that are
            // passed on.
            if (window.AdditionalTopButtons != null)
            {
                BtnsViewModel.ManualUpdate(window.AdditionalTopButtons, rows, columns, InputType.MainHeader, window);
                IsVisible = BtnsViewModel.IsVisible;
            }
            else
                IsVisible = false;

            Updated = DateTime.Now;
        }

        /// <summary>
        /// Only hides this wrapper; the inner grid's own visibility and content stay as they were.
        /// </summary>
        public void Disabled()
        {
            IsVisible = false;
        }
    }
}
