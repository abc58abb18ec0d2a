/*
 * Grid layout whose rows and columns are held as strings.
 */
using System;

namespace POS.ViewModels.Interfaces
{
    public interface IGridViewModel
    {
        String Rows { get; set; }
        String Columns { get; set; }
    }
}
