/*
 * Base window data shared by full windows and modals: the window name, the action type and the
 * main controls. A star-sized grid definition is derived from the main controls.
 */
using System.Linq;
using FrontLightning.Common.Enums;
using POS.Models.Interfaces;

namespace POS.Models;
/// <summary>Информация об окне для фронта</summary>
public class WindowInfoBase : IWindowInfoBase
{
    #region IWindowInfo Members

    /// <inheritdoc/>
    public string Window
    {
        get; set;
    }

    public string Rows
    {
        get; protected set;
    }

    public string Columns
    {
        get; protected set;
    }

    /// <summary>
    /// Sizes the grid from the farthest edge of any control, hidden ones included, and only then
    /// keeps the visible controls. Example: a control at Column 2 with ColumnSpan 2 gives 4
    /// columns, "1*,1*,1*,1*". An empty array gives empty strings.
    /// </summary>
    private void CalcRowsAndColumns()
    {
        Rows = string.Empty;
        Columns = string.Empty;
        var columns = 0;
        var rows = 0;
        foreach (var c in MainControls)
        {
            var w = c.ColumnSpan + c.Column;
            var h = c.RowSpan + c.Row;
            if (w > columns)
                columns = w;
            if (h > rows)
                rows = h;
        }
        Columns = string.Join(",", Enumerable.Repeat("1*", columns));
        Rows = string.Join(",", Enumerable.Repeat("1*", rows));
        mainControls = mainControls.Where(c => c.IsVisible).ToArray();
    }

    public IControlInfo[] MainControls
    {
        get => mainControls;
        // Assigning this property is what recomputes Rows and Columns. Writing the public
        // mainControls field directly leaves them unchanged.
        set
        {
            mainControls = value;
            CalcRowsAndColumns();
        }
    }


    public IControlInfo[] mainControls = new IControlInfo[0];

    public InputType ActionType
    {
        get; set;
    }

    #endregion IWindowInfo Members

    public WindowInfoBase()
    {
        Rows = string.Empty;
        Columns = string.Empty;
        Window = string.Empty;
    }
}
