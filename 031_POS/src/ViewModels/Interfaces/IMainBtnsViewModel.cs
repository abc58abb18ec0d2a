/*
 * Main button grid that inherits the control list and the row and column strings, and offers three
 * ManualUpdate overloads.
 */
using System;
using FrontLightning.Common.Enums;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IMainBtnsViewModel: IBtnsViewModel, IViewModel, IVisibleViewModel, IGridViewModel
    {
        /// <summary>
        /// The explicit overload: controls, grid rows and columns, action type and the main window.
        /// </summary>
        void ManualUpdate(IControlInfo[] controls, String rows, String colums,
            InputType actionType, IWindowInfo mainWindow);

        /// <summary>
        /// The popup overload takes a window info base plus the main window info.
        /// </summary>
        void ManualUpdate(IWindowInfoBase popupWindowInfo, IWindowInfo mainWindowInfo);
        void ManualUpdate(IWindowInfo mainWindowInfo);
    }
}
