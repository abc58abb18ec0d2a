/*
 * Page header control holding a single text string.
 */
using System;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IHeaderPageViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        String Text { get; set; }
    }
}
