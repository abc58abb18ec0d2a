/*
 * One keyboard layout, held as a list of button content view-models.
 */
using System.Collections.Generic;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IKeyboardBtnsViewModel : IViewModel
    {
        List<IButtonContentViewModel> ControlInfos { get; set; }
    }
}
