/*
 * Has the same shape as the additional buttons panel plus a Disabled method, and holds a
 * main-buttons view-model and an Updated timestamp.
 */
using System;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IAdditionalTopBtnsViewModel : IViewModel, IVisibleViewModel
    {
        IMainBtnsViewModel BtnsViewModel { get; set; }

        DateTime Updated { get; set; }

        void ManualUpdate(Models.Interfaces.IWindowInfo window);
        void Disabled();
    }
}
