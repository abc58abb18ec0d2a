/*
 * Holds nothing beyond ControlInfoBase: the row and column from the caller, the spans from the
 * Button, and visibility on.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IEmployeeFoodOrderHistoryControlInfo"/>
    public class EmployeeFoodOrderHistoryControlInfo : ControlInfoBase, IEmployeeFoodOrderHistoryControlInfo
    {
        public EmployeeFoodOrderHistoryControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
        }
    }
}
