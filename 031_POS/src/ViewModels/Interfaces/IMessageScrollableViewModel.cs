/*
 * Scrollable message control holding one text string.
 */
using System;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IMessageScrollableViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        String Text { get; set; }
    }
}
