/*
 * Any model that owns a popup window model through its Modal property.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IWindowWithPopupViewModel : IViewModel
    {
        public IPopupWindowViewModel Modal { get; set; }
    }
}
