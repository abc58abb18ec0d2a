/*
 * Base for controls placed in a grid. It records row and column from the caller and copies the row
 * and column spans from the Button.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IControlInfo"/>
    public class ControlInfoBase : IControlInfo
    {
        public int Row { get; set; }
        public int Column { get; set; }

        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }

        public bool IsVisible { get; set; }

        /// <summary>
        /// button must not be null, because its spans are read here; every new control starts
        /// visible.
        /// </summary>
        public ControlInfoBase( Button button, int row, int column )
        {
            IsVisible = true;

            ColumnSpan = button.ColumnSpan;
            RowSpan = button.RowSpan;
            Column = column;
            Row = row;
        }
    }
}
