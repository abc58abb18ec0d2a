/*
 * Message control holding one text string, also visible and cleanable.
 */
using System;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IMessageViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        String Text { get; set; }
    }
}
