/*
 * Defines one order check: a title, a number, positions, an optional car photo with its own show
 * flag, a selection flag and an Updated timestamp.
 */
using System;
using Avalonia.Media.Imaging;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface ICheckForOrderViewModel : IViewModel, IVisibleViewModel, IActionViewModel
    {
        string Title { get; set; }

        ICheckPositionViewModel[] Positions { get; set; }

        /// <summary>
        /// Nullable, so binding code must cope with a check that has no photo.
        /// </summary>
        Bitmap? CarPhoto { get; set; }

        DateTime Updated { get; set; }

        bool IsShowCarPhoto { get; set; }

        bool IsSelect { get; set; }

        public string Number { get; set; }

        /// <summary>
        /// ManualUpdate takes the same info type that the factory uses to create the check.
        /// </summary>
        void ManualUpdate(ICheckForOrderInfo info);
    }
}
