using System.Collections.Generic;
using System.Linq;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
    /// <summary>
    /// Клавиши одной раскладки клавиатуры.
    /// </summary>
    public class KeyboardBtnsViewModel : ReactiveObject, IKeyboardBtnsViewModel
    {
        private List<IButtonContentViewModel> controlInfos;

        public KeyboardBtnsViewModel(IButtonContentFactory btnCoreFactory, IKeyboardBtnsControlInfo info, IWindowInfo window)
        {
            // The buttons are built once, here. info.Buttons must be non-null, and nothing
            // rebuilds the list later.
            controlInfos = info.Buttons.Select(b => btnCoreFactory.Create(b, window)).ToList();
        }

        public List<IButtonContentViewModel> ControlInfos { get => controlInfos; set => this.RaiseAndSetIfChanged(ref controlInfos, value); }
    }
}
