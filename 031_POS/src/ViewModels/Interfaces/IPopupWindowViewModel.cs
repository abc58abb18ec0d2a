/*
 * Contract for a popup window model that combines main buttons, a grid, visibility and its own
 * nested Modal, and carries size, topmost and preload flags.
 */
using FrontLightning.Common.Enums;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IPopupWindowViewModel : IMainBtnsBaseViewModels, IViewModel, IVisibleViewModel, IGridViewModel, IWindowWithPopupViewModel
    {
        bool IsPreLoading { get; set; }

        bool IsPosTopmost { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        InputType? ActionType { get; set; }

        /// <summary>
        /// Unlike grid controls, a popup is refreshed from a modal description rather than a
        /// control description.
        /// </summary>
        void ManualUpdate(IModalInfo modal, IWindowInfo window);
    }
}
