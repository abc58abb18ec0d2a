/*
 * Defines the cashier header: a status bitmap plus string fields for the timer, employee, time,
 * portion size, cash number and type, order count, status, count and message, with a ManualUpdate
 * that takes window info.
 */
using System;
using Avalonia.Media.Imaging;
using POS.Models;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    /// <summary>
    /// Because it is IDisposable, its holder must dispose it when done.
    /// </summary>
    public interface ICashierHeaderViewModel : IVisibleViewModel, IActionViewModel, IViewModel, IDisposable
    {
        Bitmap StatusImage { get; set; }

        String OperationTimer { get; set; }

        String Employee { get; set; }

        String Time { get; set; }

        String SizePortion { get; set; }
        String CashNumber { get; set; }
        String CashType { get; set; }

        String OrderCount { get; set; }

        String Status { get; set; }

        String Count { get; set; }
        String Message { get; set; }
        /// <summary>
        /// Kept as a string next to the Bitmap StatusImage.
        /// </summary>
        String StatusImageForTest { get; set; }

        void ManualUpdate(Models.Interfaces.IWindowInfo window);
    }
}
