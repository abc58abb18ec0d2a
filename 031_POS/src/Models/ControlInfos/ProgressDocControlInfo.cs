/*
 * Grid placement only: spans from the Button, row and column from the caller, and visibility on by
 * default.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IProgressDocControlInfo"/>
    public class ProgressDocControlInfo : ControlInfoBase, IProgressDocControlInfo
    {
        public ProgressDocControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
        }
    }
}
