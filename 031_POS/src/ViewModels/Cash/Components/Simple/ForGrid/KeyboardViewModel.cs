/*
 * Keeps one buttons view model for each keyboard language and caps lock pair, building each pair
 * on first use and caching it in Btns. Update, which the constructor also calls, takes language
 * and caps lock from a keyboard control info. If that pair has no cached entry and BtnsInfo is
 * present, Update asks the factory for one. Updated changes only when the language or caps lock
 * changed or an entry was added.
 */
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;
using System;
using System.Collections.Generic;


namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

public class KeyboardViewModel : ControlViewModelBase, IKeyboardViewModel
{
    /// <summary>
    /// фабрика создания кнопок
    /// </summary>
    public IKeyboardButtonsFactory ControlFactory { get; private set; }

    /// <summary>
    /// KeyboardLanguage and KeyboardCapsLock raise no change notification themselves; the view
    /// learns of a switch through Updated.
    /// </summary>
    public KeyboardCapsLock KeyboardCapsLock { get; set; }

    public KeyboardLanguage KeyboardLanguage { get; set; }

    public DateTime update = DateTime.Now;

    public DateTime Updated { get => update; set => this.RaiseAndSetIfChanged(ref update, value); }

    private Dictionary<KeyboardLanguage, Dictionary<KeyboardCapsLock, IKeyboardBtnsViewModel>> btns;

    public Dictionary<KeyboardLanguage, Dictionary<KeyboardCapsLock, IKeyboardBtnsViewModel>> Btns
    {
        get => btns;
        set => this.RaiseAndSetIfChanged(ref btns, value);
    }

    public KeyboardViewModel(IKeyboardButtonsFactory controlFactory,
                                         IKeyboardControlInfo info,
                                         IWindowInfo window)
        : base(info)
    {
        ControlFactory = controlFactory;
        // Must exist before the Update call below, since Update reads Btns.
        btns = new Dictionary<KeyboardLanguage, Dictionary<KeyboardCapsLock, IKeyboardBtnsViewModel>>();
        Update(info, window);
    }

    public override void Update(IControlInfo info, IWindowInfo? window)
    {
        bool toRaise = false;

        base.Update(info, window);
        if (info != null)
            if (info is IKeyboardControlInfo kbInfo && window != null)
            {
                // The first Update compares against the enums' default values, so it may not set
                // toRaise here; adding the first cache entry still does.
                if (KeyboardLanguage != kbInfo.Language || KeyboardCapsLock != kbInfo.CapsLock)
                {
                    KeyboardLanguage = kbInfo.Language;
                    KeyboardCapsLock = kbInfo.CapsLock;
                    toRaise = true;
                }

                // Cache miss: either the language has no inner dictionary yet, or that language
                // lacks an entry for the current caps lock state.
                if (!Btns.ContainsKey(KeyboardLanguage) || !Btns[KeyboardLanguage].ContainsKey(KeyboardCapsLock))
                {
                    // With no BtnsInfo nothing is cached, so a later Update for the same pair
                    // tries again.
                    if (kbInfo.BtnsInfo != null)
                    {
                        Dictionary<KeyboardCapsLock, IKeyboardBtnsViewModel> lang;
                        if (!Btns.ContainsKey(KeyboardLanguage))
                        {
                            lang = new Dictionary<KeyboardCapsLock, IKeyboardBtnsViewModel>();
                            Btns.Add(KeyboardLanguage, lang);
                        }
                        else
                            lang = Btns[KeyboardLanguage];
                        // The first time a pair is seen, its buttons are built and stored;
                        // switching back to that pair later reuses the cached view model without
                        // calling the factory.
                        var btnsVM = ControlFactory.Create(kbInfo.BtnsInfo, window);
                        lang.Add(KeyboardCapsLock, btnsVM);
                        toRaise = true;
                    }
                }
            }
        if (toRaise)
            Updated = DateTime.Now;
    }

    public override bool Equals(IControlInfo other) =>
     other is IKeyboardControlInfo && base.Equals(other);
}
