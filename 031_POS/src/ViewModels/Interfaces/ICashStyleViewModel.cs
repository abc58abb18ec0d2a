/*
 * Sets the cash screen layout: a full-screen flag, a background and three panel positions held as
 * strings, with ChangePosPanels and a ManualUpdate driven by window info.
 */
using System;
using POS.Models;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface ICashStyleViewModel : IViewModel
    {
        bool IsFullScreen { get; set; }

        string PositionPanelAddBtns { get; set; }

        string PositionPanelAB { get; set; }

        string PositionPanelC { get; set; }

        string Background { get; set; }

        DateTime Updated { get; set; }

        void ChangePosPanels();

        void ManualUpdate(Models.Interfaces.IWindowInfo window);
    }
}
