/*
 * Drive-thru screen: a list of order checks with a nullable selected index, an optional cash
 * style, and five optional buttons for next, previous, reload, search and exit.
 */
using System;
using System.Collections.Generic;
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IDriveThruViewModel: IViewModel, IVisibleViewModel
    {
        ICashStyleViewModel? CashStyle { get; set; }
        Int32? SelectedIndex { get; set; }

        DateTime Updated { get; set; }

        /// <summary>
        /// All five buttons are nullable, so callers must check each one before use.
        /// </summary>
        IButtonContentViewModel? NextButton { get; set; }
        IButtonContentViewModel? PreviousButton { get; set; }
        IButtonContentViewModel? ReloadButton { get; set; }
        IButtonContentViewModel? SearchButton { get; set; }
        IButtonContentViewModel? ExitButton { get; set; }
        
       public List<ICheckForOrderViewModel> Checks { get; set; }

        /// <summary>
        /// ManualUpdate takes the window info, and Updated holds a timestamp.
        /// </summary>
        void ManualUpdate(IWindowInfo window);
    }
}
