/*
 * Places controls in an Avalonia Grid through the attached Row, Column, RowSpan and ColumnSpan
 * properties. The values can come from a view model, a ControlGridPosition or plain numbers. It
 * also rebuilds a grid's row and column definitions from a button view model. Each position update
 * goes through UpdateControlProperty, which writes a value only when it differs from the current
 * one, at local-value priority.
 */
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace POS.Views.Controls.Cash.CommonControls.Helpers;

internal static class ControlGridHelper
{
	public static void UpdateControlGridPosition(this Control cntrl, IControlViewModel controlInfo)
	{
		UpdateControlGridPosition(cntrl, controlInfo.Row, controlInfo.Column, controlInfo.RowSpan, controlInfo.ColumnSpan);
	}

	public static void UpdateControlGridPosition(Control cntrl, ControlGridPosition position)
	{
		UpdateControlGridPosition(cntrl, position.Row, position.Column, position.RowSpan, position.ColumnSpan);
	}

	public static void UpdateControlGridPosition(Control cntrl, int row, int column, int rowSpan, int columnSpan)
	{
		UpdateControlProperty(cntrl, Grid.RowProperty, row);
		UpdateControlProperty(cntrl, Grid.ColumnProperty, column);
		UpdateControlProperty(cntrl, Grid.RowSpanProperty, rowSpan);
		UpdateControlProperty(cntrl, Grid.ColumnSpanProperty, columnSpan);
	}

	public static void UpdateControlProperty(Control cntrl, AttachedProperty<int> property, int value)
	{
		if (cntrl.GetValue<int>(property) != value)
		{
				cntrl.SetValue<int>(property, value, BindingPriority.LocalValue);
		}
	}

	/// <summary>
	/// Compares the last occupied index with the count, e.g. Row 3 with RowSpan 2 ends at 4, so it
	/// counts as outside only when countRows is 4 or less.
	/// </summary>
	public static bool IsControlOutsideGrid(ControlGridPosition controlPosition, int countRows, int countColumns)
	{
		return controlPosition.Row + (controlPosition.RowSpan - 1) >= countRows || controlPosition.Column + (controlPosition.ColumnSpan - 1) >= countColumns;
	}

	public static void SetControlDefaultPosition(int countRows, int countColumns, Control cntrl,
		ControlGridPosition defaultControlPosition)
	{
		// A default that does not fit is ignored and the control's current position is left as it
		// is. For example, Column 2 with ColumnSpan 2 ends at column 3, so it is skipped when
		// countColumns is 3.
		if (IsControlOutsideGrid(defaultControlPosition, countRows, countColumns))
			return;

		UpdateControlGridPosition(cntrl, defaultControlPosition);
	}

	/// <summary>
	/// Unlike UpdateControlGridPosition, all four values are written without first comparing them
	/// to the current ones.
	/// </summary>
	public static void SetControlPosition(this Control control, IControlViewModel controlInfo)
	{
		control.SetValue<int>(Grid.RowProperty, controlInfo.Row, BindingPriority.LocalValue);
		control.SetValue<int>(Grid.ColumnProperty, controlInfo.Column, BindingPriority.LocalValue);
		control.SetValue<int>(Grid.RowSpanProperty, controlInfo.RowSpan, BindingPriority.LocalValue);
		control.SetValue<int>(Grid.ColumnSpanProperty, controlInfo.ColumnSpan, BindingPriority.LocalValue);
	}

	public static bool UpdateGridRowColumnDefinitions(IMainBtnsViewModel btnsViewModel, Grid grMain)
	{
		RowDefinitions rowDefinitions = new RowDefinitions(btnsViewModel.Rows);
		ColumnDefinitions columnDefinitions = new ColumnDefinitions(btnsViewModel.Columns);
		bool isCreated = false;

		// Only the counts are compared, so definitions with equal counts but different sizes leave
		// the grid unchanged. The return value tells the caller whether new definitions were
		// assigned.
		if (grMain.RowDefinitions.Count != rowDefinitions.Count
			|| grMain.ColumnDefinitions.Count != columnDefinitions.Count)
		{
			grMain.RowDefinitions = rowDefinitions;
			grMain.ColumnDefinitions = columnDefinitions;
			isCreated = true;
		}
		return isCreated;
	}
}
