/*
 * Keyboard control holding button sets keyed first by language and then by caps-lock mode, plus
 * the current language and caps-lock mode.
 */
using System;
using System.Collections.Generic;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IKeyboardViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        DateTime Updated { get; set; }

        /// <summary>
        /// For example, Btns[KeyboardLanguage.Ru][KeyboardCapsLock.Upper] is the set for that
        /// language and mode, if that entry exists.
        /// </summary>
        Dictionary<KeyboardLanguage, Dictionary<KeyboardCapsLock, IKeyboardBtnsViewModel>> Btns { get; set; }

        KeyboardCapsLock KeyboardCapsLock { get; set; }

        KeyboardLanguage KeyboardLanguage { get; set; }
    }
}
