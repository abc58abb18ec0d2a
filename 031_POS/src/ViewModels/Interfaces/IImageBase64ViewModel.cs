/*
 * Visible image supplied as a Base64 string, refreshed from window info through ManualUpdate.
 */
using System;
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IImageBase64ViewModel : IVisibleViewModel
    {
        String ImageBase64 { get; set; }

        void ManualUpdate(IWindowInfo window);
    }
}
