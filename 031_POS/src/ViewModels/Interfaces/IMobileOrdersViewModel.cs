/*
 * Mobile orders control: a list of order view-models, optional up and down buttons, a message and
 * an Updated timestamp.
 */
using System;
using System.Collections.Generic;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IMobileOrdersViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        DateTime Updated { get; set; }

        List<IMobileOrderViewModel> Orders { get; set; }

        /// <summary>
        /// Both scroll buttons are nullable, so callers must handle their absence.
        /// </summary>
        IButtonContentViewModel? UpButton { get; set; }

        IButtonContentViewModel? DownButton { get; set; }
        String Message { get; set; }
    }
}
