/*
 * Defines what a button shows and does: a click command, text, flags for image, enabled, stretched
 * and extra-info visibility, and normal and pressed image styles.
 */
using System;
using System.Reactive;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;

namespace POS.ViewModels.Interfaces
{
    public interface IButtonContentViewModel : IViewModel, IActionViewModel, IVisibleViewModel, ICleanableViewModel
    {
        ReactiveCommand<Unit, Unit> ClickCommand { get; }

        /// <summary>
        /// The text is an array, so one button can carry several strings.
        /// </summary>
        String[] Text { get; set; }

        bool IsImage { get; set; }

        bool IsEnabled { get; set; }

        bool IsVisibleAddtitionInfo { get; set; }

        bool IsStretched { get; set; }

        String AddtitionInfo { get; set; }

        Interfaces.IButtonImageViewModel StyleNormal { get; set; }
        Interfaces.IButtonImageViewModel StylePressed { get; set; }

        DateTime Update { get; set; }

        /// <summary>
        /// ManualUpdate receives the same pair of inputs as the content factory; Update holds a
        /// timestamp.
        /// </summary>
        void ManualUpdate(IButtonCoreControlInfo info, IWindowInfo window);
    }
}
