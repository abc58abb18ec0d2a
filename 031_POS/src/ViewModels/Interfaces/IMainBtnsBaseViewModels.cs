/*
 * Visible group of main-buttons view-models kept as a list, with an Updated timestamp.
 */
using System;
using System.Collections.Generic;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IMainBtnsBaseViewModels : IViewModel, IVisibleViewModel
    {
        DateTime Updated { get; set; }

        List<IMainBtnsViewModel> BtnsViewModels { get; set; }
    }
}
