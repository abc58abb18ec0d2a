/*
 * Adds nothing to ControlInfoBase. Its data is just the spans from the Button, the given row and
 * column, and visibility on.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="ICheckForMobileOrderControlInfo"/>
    public class CheckForMobileOrderControlInfo : ControlInfoBase, ICheckForMobileOrderControlInfo
    {
        public CheckForMobileOrderControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
        }
    }
}
