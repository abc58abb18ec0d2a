/*
 * Check shown for a mobile order and usable as a control: an array of position view-models, a
 * number string and an Updated timestamp.
 */
using System;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface ICheckForMobileOrderViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        ICheckPositionViewModel[] Positions { get; set; }

        DateTime Updated { get; set; }

        public string Number { get; set; }
    }
}
