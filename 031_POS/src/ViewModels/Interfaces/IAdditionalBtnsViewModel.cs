/*
 * Visible panel of additional buttons that wraps one main-buttons view-model, with an Updated
 * timestamp and a ManualUpdate that takes window info.
 */
using System;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IAdditionalBtnsViewModel : IViewModel, IVisibleViewModel
    {
        IMainBtnsViewModel BtnsViewModel { get; set; }

        DateTime Updated { get; set; }

        void ManualUpdate(Models.Interfaces.IWindowInfo window);
    }
}
