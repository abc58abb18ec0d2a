/*
 * Pages through order history: a list of positions, next and previous buttons, left, center and
 * right info strings, and a page string.
 */
using System.Collections.Generic;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IHistoryOrdersViewModel : IViewModel, IVisibleViewModel
    {
        List<IOrderHistoryPositionViewModel> Positions { get; set; }
        IButtonContentViewModel NextButton { get; set; }
        IButtonContentViewModel PreviousButton { get; set; }

        string InfoLeft { get; set; }
        string InfoCenter { get; set; }
        string InfoRight { get; set; }
        string Page { get; set; }

        /// <summary>
        /// ManualUpdate takes a forceVisibility flag in addition to the window info.
        /// </summary>
        void ManualUpdate(IWindowInfo window, bool forceVisibility);
    }
}
