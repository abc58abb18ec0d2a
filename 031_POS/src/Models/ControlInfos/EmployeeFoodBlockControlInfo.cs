/*
 * Adds no members to ControlInfoBase; an instance is only the placement, spans and visibility
 * derived from a Button and its row and column.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IEmployeeFoodBlockControlInfo"/>
    public class EmployeeFoodBlockControlInfo : ControlInfoBase, IEmployeeFoodBlockControlInfo
    {
        public EmployeeFoodBlockControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
        }
    }
}
