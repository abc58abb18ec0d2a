/*
 * Lays out a list of check positions inside the svCheck scroll viewer and scrolls to a chosen
 * position. Assigning ItemsSource rebuilds a single StackPanel under lsbCheck by reusing
 * PositionControl children. After layout has run, it then calls Scroll. Scroll either jumps to the
 * bottom or brings the SelectedIndex row into view, using row heights summed by CalculateBounds.
 * GoScrillingToPostition then applies the smallest offset change within the scrollable range.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.Styling;
using POS.ViewModels.Interfaces;
using POS.Models.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Reactive;

namespace POS.Views.Controls.Cash.CommonControls.ForCheck;

public partial class PositionsControl : UserControl
{
    private StackPanel pnlForPostions;
    private int? selectedIndex = null;
    private bool scrollDown = false;
    public int? SelectedIndex
    {
        get => selectedIndex;
        set
        {
            selectedIndex = value;
        }
    }
    public bool ScrollDown
    {
        get => scrollDown;
        set
        {
            scrollDown = value;
        }
    }

    public ICollection itemsSource;
    /// <summary>
    /// Setting this rebuilds the rows. Scrolling is posted at Loaded priority so that the extent
    /// and the row heights reflect the new content.
    /// </summary>
    public ICollection ItemsSource
    {
        get => itemsSource;
        set
        {
            itemsSource = value;

            UI_RenderPositions();

            if (itemsSource != null && itemsSource.Count > 0)
            {
                Dispatcher.UIThread.Post(() =>
                {
                    Scroll();
                }, DispatcherPriority.Loaded);
            }
        }
    }
    private bool allowAutoHide;
    public bool AllowAutoHide
    {
        get => allowAutoHide;
        set
        {
            allowAutoHide = value;
            svCheck.AllowAutoHide = this.allowAutoHide;
        }
    }
    private ScrollBarVisibility verticalScrollBarVisibility = ScrollBarVisibility.Auto;
    public ScrollBarVisibility VerticalScrollBarVisibility
    {
        get => verticalScrollBarVisibility;
        set
        {
            verticalScrollBarVisibility = value;
            svCheck.VerticalScrollBarVisibility = verticalScrollBarVisibility;
        }
    }

    public bool IsActiveAction { get; set; } = true;

    public PositionsControl()
    {
        InitializeComponent();
    }
    public void Scroll()
    {
        {
            // A null SelectedIndex compares false with -1, so without ScrollDown no scrolling
            // happens.
            if (this.SelectedIndex > -1 || this.ScrollDown)
            {
                var positionCount = this.itemsSource?.Count ?? 0;

                var boundsHeight = this.svCheck.Bounds.Height;
                var extentHeight = this.svCheck.Extent.Height;

                // This is clamped at zero because the content can be shorter than the viewport.
                var maxScrollValue = extentHeight - boundsHeight;
                if (maxScrollValue < 0)
                    maxScrollValue = 0;

                // Nothing is scrolled when everything already fits.
                if (extentHeight > boundsHeight && extentHeight != 0)
                {
                    if (ScrollDown)
                    {
                        this.svCheck.Offset = new Vector(0, maxScrollValue);
                    }
                    else
                    {
                        var bounds = CalculateBounds(positionCount, boundsHeight);
                        GoScrillingToPostition(bounds, maxScrollValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// ElemY1 is the sum of the heights of the rows before selectedIndex, and ElemY2 is that sum
    /// plus the selected row's height. For example, with rows 40 high and selectedIndex 3, ElemY1 =
    /// 120 and ElemY2 = 160. If the index is past the visible rows, the loop stops with ElemY2
    /// still 0.
    /// </summary>
    private VisibilityBoundariesForScroll CalculateBounds(int positionCount, double boundsHeight)
    {
        VisibilityBoundariesForScroll bounds;

        bounds.CurrentY1 = this.svCheck.Offset.Y;
        bounds.CurrentY2 = bounds.CurrentY1 + boundsHeight;
        bounds.ElemY1 = 0;
        bounds.ElemY2 = 0;

        int index = 0;
        // Children are indexed directly, so this treats the first visibleElementsCount children as
        // the visible ones.
        var visibleElementsCount = this.pnlForPostions.Children.Where(c => c.IsVisible).Count();
        while (index < positionCount)
        {
            var elem = visibleElementsCount > index
                ? this.pnlForPostions.Children[index]
                : null;

            if (elem == null)
                break;

            if (index < this.selectedIndex)
            {
                bounds.ElemY1 += elem.Bounds.Height;

                index++;
            }
            else
            {
                bounds.ElemY2 += bounds.ElemY1 + elem.Bounds.Height;

                break;
            }
        }
        return bounds;
    }

    private void GoScrillingToPostition(VisibilityBoundariesForScroll bounds, double maxScrollValue)
    {
        // Only acts when the row is partly or fully outside the viewport CurrentY1..CurrentY2.
        if (bounds.ElemY1 < bounds.CurrentY1 || bounds.ElemY2 > bounds.CurrentY2)
        {
            double offset = bounds.CurrentY1;

            // If the row is above the viewport, its top is aligned to the viewport top. If it is
            // below, the viewport moves down just enough. For example, with a viewport of 0..100
            // and a row at 120..160, the offset becomes 60.
            if (bounds.ElemY1 < bounds.CurrentY1)
            {
                offset = bounds.ElemY1;
            }
            else if (bounds.ElemY2 > bounds.CurrentY2)
            {
                offset += bounds.ElemY2 - bounds.CurrentY2;
            }

            // The offset is clamped to 0..maxScrollValue so that it never points beyond the
            // content.
            if (offset < 0)
                offset = 0;
            if (offset > maxScrollValue)
                offset = maxScrollValue;

            this.svCheck.Offset = new Vector(0, offset);
        }
    }

    private void UI_RenderPositions()
    {
        UI_CreateStackPanel();

        // Only a List<ICheckPositionViewModel> is rendered. Any other collection type, or an empty
        // list, hides the panel instead.
        if (this.itemsSource is List<ICheckPositionViewModel> viewModels 
            && viewModels.Count > 0)
        {
            // Existing PositionControl children are reused across updates rather than recreated,
            // and new ones get this control's IsActiveAction.
            CheckHelper.AddChildrenIfNotEnough(viewModels, pnlForPostions, () => new PositionControl() { IsActiveAction = this.IsActiveAction });
            CheckHelper.FillChildrenDataContextAndHideUnused(viewModels, pnlForPostions);

            if (!this.pnlForPostions.IsVisible)
                this.pnlForPostions.IsVisible = true;
        }
        else
        {
            if (this.pnlForPostions is not null && this.pnlForPostions.Children.Count > 0 
                && this.pnlForPostions.IsVisible)
                this.pnlForPostions.IsVisible = false;
        }
    }

    /// <summary>
    /// lsbCheck holds exactly one StackPanel. It is created on first use and fetched from index 0
    /// afterwards.
    /// </summary>
    private void UI_CreateStackPanel()
    {
        if (this.lsbCheck.Children.Count == 0)
        {
            this.pnlForPostions = new StackPanel();
            this.lsbCheck.Children.Add(this.pnlForPostions);
        }
        else
        {
            this.pnlForPostions = (StackPanel)this.lsbCheck.Children[0];
        }
    }

    public override sealed void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }
}

/// <summary>
/// These are vertical ranges in scroll-content coordinates: CurrentY1 and CurrentY2 for the
/// viewport, ElemY1 and ElemY2 for the selected row.
/// </summary>
public struct VisibilityBoundariesForScroll
{
    public double CurrentY1;
    public double CurrentY2;
    public double ElemY1;
    public double ElemY2;
}
