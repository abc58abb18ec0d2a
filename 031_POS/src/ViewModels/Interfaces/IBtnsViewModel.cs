/*
 * Base button set: a settable list of control view-models, which IMainBtnsViewModel extends.
 */
using System.Collections.Generic;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IBtnsViewModel : IViewModel
    {
        List<IControlViewModel> ControlInfos { get; set; }
    }
}
