/*
 * Carries only grid placement: the row and column given by the caller, the spans copied from the
 * Button, and visibility on.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IBlueLineControlInfo"/>
    public class BlueLineControlInfo : ControlInfoBase, IBlueLineControlInfo
    {
        public BlueLineControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
        }
    }
}
