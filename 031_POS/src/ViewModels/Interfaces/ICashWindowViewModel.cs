/*
 * Defines the main cash window with zones A, B and C, a drive-thru view-model, a cash style, a
 * title, state flags and an Updated timestamp.
 */
using System;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    /// <summary>
    /// Because it is IDisposable, its holder must dispose it, and OnClosed is a separate hook from
    /// Dispose.
    /// </summary>
    public interface ICashWindowViewModel : IWindowWithPopupViewModel, IViewModel, IUpdateViewModel, IDisposable
    {
        bool IsVisibleVersion { get; set; }

        bool IsPosTopmost { get; set; }

        bool IsStarted { get; set; }
        bool IsPreLoading { get; set; }

        DateTime Updated { get; set; }

        void LetsGo(string argument);

        ICashStyleViewModel CashStyle { get; set; }

        String Title { get; set; }

        IZoneViewModel ZoneC { get; set; }

        IZoneViewModel ZoneB { get; set; }

        IZoneViewModel ZoneA { get; set; }

        IDriveThruViewModel DriveThru { get; set; }

        void OnClosed();

    }
}
