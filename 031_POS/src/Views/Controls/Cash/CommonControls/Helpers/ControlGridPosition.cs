/*
 * Holds a fixed snapshot of a grid row, column and spans. The values are either read from a
 * control's attached Grid properties or given directly, so ControlGridHelper can test them against
 * a grid's size and apply them.
 */
using Avalonia.Controls;

namespace POS.Views.Controls.Cash.CommonControls.Helpers
{
    public class ControlGridPosition
    {
        public int Row { get; }
        public int Column { get; }
        public int RowSpan { get; }
        public int ColumnSpan { get; }

        /// <summary>
        /// Values are read once, so later changes to the control do not alter this object.
        /// </summary>
        public ControlGridPosition(Control cntrl)
        {
            Row = cntrl.GetValue<int>(Grid.RowProperty);
            Column = cntrl.GetValue<int>(Grid.ColumnProperty);
            RowSpan = cntrl.GetValue<int>(Grid.RowSpanProperty);
            ColumnSpan = cntrl.GetValue<int>(Grid.ColumnSpanProperty);
        }

        public ControlGridPosition(int row, int column, int rowSpan, int columnSpan)
        {
            Row = row;
            Column = column;
            RowSpan = rowSpan;
            ColumnSpan = columnSpan;
        }
    }
}
