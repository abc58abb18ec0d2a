/*
 * Lays out the buttons that a view model describes inside the grid grMain, and keeps one control
 * per button view model from one call to the next. UpdateBtns first lets ControlGridHelper resize
 * the grid's rows and columns, then creates controls through the factory for new view models or
 * moves the existing ones. The controls and defaultPositions maps live as long as this control, so
 * later updates reuse controls rather than adding more. When the row or column count changed, each
 * control touched in that update is placed again for the new grid size.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Media;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using POS.Views.Controls.Cash.CommonControls.Helpers;
using POS.Views.Interfaces;
using POS.Views.Controls.Cash.CommonControls.Factories;
using POS.Models.Extensions;

namespace POS.Views.Controls.Cash.CommonControls;

public partial class BtnsGridControl : UserControl
{
    /// <summary>
    /// Keyed by view model, so a later update finds the existing control instead of creating
    /// another; nothing here ever removes an entry.
    /// </summary>
    private readonly Dictionary<IControlViewModel, Control> controls = [];
    /// <summary>
    /// Filled once per control, right after its first placement; UpdateSetControlGridPosition looks
    /// controls up here by key.
    /// </summary>
    private readonly Dictionary<Control, ControlGridPosition> defaultPositions = [];
    private readonly ICommonControlFactory ControlFactory = new CommonControlFactory();

    public BtnsGridControl()
    {
        InitializeComponent();
    }

    public void UpdateBtns(IMainBtnsViewModel btnsViewModel)
    {
        // When ControlInfos is null, the grid and its controls stay as they are, but the control
        // still becomes visible below.
        if (btnsViewModel.ControlInfos != null)
        {
            var btns = new List<IControlViewModel>();
            btns.AddRange(btnsViewModel.ControlInfos);
            // The grid is resized before controls are touched, so position checks below use the
            // new row and column counts.
            var isGridColRowCountChanged = ControlGridHelper.UpdateGridRowColumnDefinitions(btnsViewModel, grMain);
            CreateOrUpdateControls(btns, isGridColRowCountChanged);
        }

        if (!IsVisible)
        {
            IsVisible = true;
        }
    }

    private void CreateOrUpdateControls(List<IControlViewModel> btns, bool isGridColRowCountChanged)
    {
        var updatedControl = new List<Control>();
        foreach (var btn in btns)
        {
            CreateOrUpdateControl(isGridColRowCountChanged, updatedControl, btn);
        }

        // Controls are placed again only when the grid size changed; otherwise they keep the
        // position set from their view model.
        if (isGridColRowCountChanged) UpdateControlsPositions(updatedControl);
    }

    private void UpdateControlsPositions(List<Control> updatedControl)
    {
        var countRows = grMain.RowDefinitions.Count;
        var countColumns = grMain.ColumnDefinitions.Count;
        foreach (var item in updatedControl)
        {
            UpdateSetControlGridPosition(countRows, countColumns, item);
        }
    }

    private void UpdateSetControlGridPosition(int countRows, int countColumns, Control cntrl)
    {
        if (ControlGridHelper.IsControlOutsideGrid(new ControlGridPosition(cntrl), countRows, countColumns))
        {
            // A control that falls outside the new grid drops to the first cell with a single-cell
            // span.
            ControlGridHelper.UpdateControlGridPosition(cntrl, 0, 0, rowSpan: 1, columnSpan: 1);
        }
        else
        {
            ControlGridHelper.SetControlDefaultPosition(countRows, countColumns, cntrl, defaultPositions[cntrl]);
        }
    }

    private void CreateOrUpdateControl(bool isGridColRowCountChanged, List<Control> updatedControls, IControlViewModel controlInfo)
    {
        if (controlInfo != null)
        {
            var control = controls.ContainsKey(controlInfo) ? controls[controlInfo] : null;
            if (control == null)
            {
                CreateNewControl(isGridColRowCountChanged, updatedControls, controlInfo);
            }
            else
            {
                // An existing control whose view model is hidden is skipped: it is neither moved
                // nor placed again for a resized grid.
                if (controlInfo.IsVisible)
                {
                    control.UpdateControlGridPosition(controlInfo);
                    if (isGridColRowCountChanged)
                    {
                        updatedControls.Add(control);
                    }

                }
            }
        }
    }

    private void CreateNewControl(bool isChangedGrid, List<Control> updatedControl, IControlViewModel controlInfo)
    {
        var control = ControlFactory.Create(controlInfo);
        // When the factory returns null, nothing is recorded, so the same view model is tried
        // again on the next update.
        if (control != null)
        {
            control.SetControlPosition(controlInfo);
            control.DataContext = controlInfo.GetContext();
            grMain.Children.Add(control);
            // The snapshot is taken after SetControlPosition, so it holds the position from the
            // view model.
            defaultPositions.Add(control, new ControlGridPosition(control));
            controls.Add(controlInfo, control);
            if (isChangedGrid) updatedControl.Add(control);
        }
    }

    /// <summary>
    /// Фиксация таймера для отображения
    /// </summary>
    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
}
