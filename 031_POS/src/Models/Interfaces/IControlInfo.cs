/*
 * Grid placement for a screen element: row, column, spans and visibility.
 */
using POS.ViewModels;

namespace POS.Models.Interfaces;

public interface IControlInfo : IInfo
{
    int Row { get; set; }
    int Column { get; set; }
    int RowSpan { get; set; }
    int ColumnSpan { get; set; }
    bool IsVisible { get; set; }
}
