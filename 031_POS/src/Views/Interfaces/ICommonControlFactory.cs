/*
 * Builds an Avalonia control for a given control view model.
 */
using Avalonia.Controls;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.Views.Interfaces
{
    public interface ICommonControlFactory
    {
        Control Create(IControlViewModel model);
    }
}
