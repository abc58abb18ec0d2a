/*
 * Shows the footer's extra buttons by driving a shared button-grid view model. ManualUpdate passes
 * the window's additional buttons to that grid as a 4 by 4 layout tagged as main footer input,
 * then copies the grid's visibility. If the window has no additional buttons, the block is simply
 * hidden. Updated is stamped on every call.
 */
using ReactiveUI;
using System;
using POS.ViewModels.Interfaces;
using POS.Models.Interfaces;
using FrontLightning.Common.Enums;

namespace POS.ViewModels.Cash.Components
{
    public class AdditionalBtnsViewModel : ReactiveObject, IAdditionalBtnsViewModel
    {        
        private IMainBtnsViewModel btnsViewModel;
        public IMainBtnsViewModel BtnsViewModel { get => btnsViewModel; set => this.RaiseAndSetIfChanged(ref btnsViewModel, value); }

        private bool isVisible;
        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }

        private DateTime updated;
        public DateTime Updated { get => updated; set => this.RaiseAndSetIfChanged(ref updated, value); }        
        /// <summary>
        /// Four equal star-sized tracks, used for both the rows and the columns.
        /// </summary>
        private readonly string rowsAndColumns = "1*,1*,1*,1*";
        public AdditionalBtnsViewModel(IMainBtnsViewModel btnsViewModel)
        {
            this.btnsViewModel = btnsViewModel;
        }

        public void ManualUpdate(IWindowInfo window)
        {
            if (window.AdditionalButtons != null)
            {
                BtnsViewModel.ManualUpdate(window.AdditionalButtons, rowsAndColumns, rowsAndColumns, InputType.MainFooter, window);
                IsVisible = BtnsViewModel.IsVisible;
            }
            else
                IsVisible = false;

            Updated = DateTime.Now;
        }
    }
}
