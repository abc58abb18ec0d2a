/*
 * Holds the cash screen's layout and window style: the side each panel sits on, a background image
 * path, full-screen and topmost flags, and when panels last swapped. The constructor calls
 * ChangePosPanels once, so the field defaults flip: AB and AddBtns start on Right, C on Left.
 * ManualUpdate copies settings from an IWindowInfo and swaps all panels together only when AB's
 * side disagrees with the receipt side.
 */
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System;
using System.IO;
using POS.Models.Interfaces;

namespace POS.ViewModels.Cash;

public class CashStyleViewModel : ReactiveObject, ICashStyleViewModel
{
    private string positionPanelAddBtns = "Left";
    public string PositionPanelAddBtns
    {
        get => positionPanelAddBtns;
        set => this.RaiseAndSetIfChanged(ref positionPanelAddBtns, value);
    }

    private string positionPanelAB = "Left";
    public string PositionPanelAB
    {
        get => positionPanelAB;
        set => this.RaiseAndSetIfChanged(ref positionPanelAB, value);
    }

    private string positionPanelC = "Right";
    public string PositionPanelC
    {
        get => positionPanelC;
        set => this.RaiseAndSetIfChanged(ref positionPanelC, value);
    }

    private string background = string.Empty;
    public string Background
    {
        get => background;
        set => this.RaiseAndSetIfChanged(ref background, value);
    }
    
    /// <summary>
    /// Null means not yet set; the getter then reports true, and ManualUpdate uses the null to know
    /// the window value was never copied.
    /// </summary>
    private bool? isFullScreen;
    public bool IsFullScreen
    {
        get => isFullScreen ?? true;
        set => this.RaiseAndSetIfChanged(ref isFullScreen, value);
    }
    
    private bool? isPosTopmost;
    public bool IsPosTopmost
    {
        get => isPosTopmost ?? true;
        set => this.RaiseAndSetIfChanged(ref isPosTopmost, value);
    }
    
    private DateTime updated;
    public DateTime Updated
    {
        get => updated;
        set => this.RaiseAndSetIfChanged(ref updated, value);
    }
    
    public CashStyleViewModel()
    {
        ChangePosPanels();
    }

    public void ChangePosPanels()
    {
        // Any value other than "Left" becomes "Left", so "Right" gives "Left" and an unexpected
        // value such as "Top" also gives "Left".
        PositionPanelAB = PositionPanelAB == "Left" ? "Right" : "Left";
        PositionPanelC = PositionPanelC == "Left" ? "Right" : "Left";
        PositionPanelAddBtns = PositionPanelAddBtns == "Left" ? "Right" : "Left";
        Updated = DateTime.Now;
    }

    public void ManualUpdate(IWindowInfo window)
    {
        // Only the first update, or one before any explicit set, takes the window's full-screen
        // value; later updates leave it alone.
        if (isFullScreen == null)
            IsFullScreen = window.IsFullScreen;

        IsPosTopmost = window.IsPosTopmost;
        
        Background = Path.Combine(window.PathToTemplateAssets, "backgroundgrey1.png");
        // After construction AB is "Right"; with the receipt on the left one swap moves AB and
        // AddBtns to Left and C to Right.
        if (window.IsReceiptLeft && PositionPanelAB != "Left")
        {
            ChangePosPanels();
        }
        else if(!window.IsReceiptLeft && PositionPanelAB != "Right")
        {
            ChangePosPanels();
        }
    }
}
