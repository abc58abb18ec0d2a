/*
 * Defines a top button: a click command, text, background and foreground colors for the normal and
 * pressed states, and an Updated timestamp.
 */
using System;
using System.Reactive;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;

namespace POS.ViewModels.Interfaces
{
    public interface IButtonTopViewModel : IVisibleViewModel, ICleanableViewModel, IViewModel, IActionViewModel
    {
        DateTime Updated { get; set; }

        ReactiveCommand<Unit, Unit> ClickCommand { get; }

        string Text { get; set; }

        string Background { get; set; }

        string Foreground { get; set; }

        string PressedBackground { get; set; }

        string PressedForeground { get; set; }

        /// <summary>
        /// ManualUpdate takes only the button info, while the factory also receives the window.
        /// </summary>
        void ManualUpdate(IButtonTopControlInfo info);
    }
}
