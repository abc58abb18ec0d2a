/*
 * Shows one check position and mirrors its view model's flags as style classes. When the control
 * is activated, it subscribes to DataContext changes on the UI thread, and each change calls
 * UI_Update. UI_Update re-reads the ShowGreenDownBorder, Deleted and IsActive flags and toggles
 * the matching classes on brConteiner and spContainer. A pointer press on spContainer runs the
 * view model's Action, but only while IsActiveAction is true.
 */
using System;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using POS.ViewModels.Interfaces;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using POS.Models.Extensions;

namespace POS.Views.Controls.Cash.CommonControls.ForCheck;

public partial class PositionControl : ReactiveUserControl<ICheckPositionViewModel>
{
    private bool isActiveAction = true;
    /// <summary>
    /// Setting this re-runs BindPointerPressed, so turning it off detaches the press handler at
    /// once.
    /// </summary>
    public bool IsActiveAction
    {
        get => isActiveAction;
        set
        {
            isActiveAction = value;
            BindPointerPressed();
        }
    }

    public PositionControl()
    {
        InitializeComponent();
        BindPointerPressed();

        // The subscription is tied to activation and is disposed when the control is deactivated.
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(x => x.DataContext)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ => UI_Update()).DisposeWith(disposable);
        });
    }

    /// <summary>
    /// This runs only when DataContext itself changes, not when properties inside the same view
    /// model change.
    /// </summary>
    void UI_Update()
    {
        if (DataContext is ICheckPositionViewModel item)
        {
            // "green" and "none" are kept mutually exclusive, so the border always carries exactly
            // one of them.
            if (item.ShowGreenDownBorder)
            {
                if (!brConteiner.Classes.Contains("green"))
                    brConteiner.Classes.Add("green");
                if (brConteiner.Classes.Contains("none"))
                    brConteiner.Classes.Remove("none");
            }
            else
            {
                if (!brConteiner.Classes.Contains("none"))
                    brConteiner.Classes.Add("none");
                if (brConteiner.Classes.Contains("green"))
                    brConteiner.Classes.Remove("green");
            }

            if (item.Deleted)
            {
                if (!spContainer.Classes.Contains("del"))
                    spContainer.Classes.Add("del");
            }
            else if (spContainer.Classes.Contains("del"))
                spContainer.Classes.Remove("del");

            if (item.IsActive)
            {
                if (!spContainer.Classes.Contains("isActive"))
                    spContainer.Classes.Add("isActive");
            }
            else if (spContainer.Classes.Contains("isActive"))
                spContainer.Classes.Remove("isActive");
        }
    }
    /// <summary>
    /// Nothing happens if DataContext is not an ICheckPositionViewModel.
    /// </summary>
    private void LsbCheck_Item_OnPointerPressed(object sender, PointerPressedEventArgs e)
    {
        if (DataContext is ICheckPositionViewModel item)
        {
            item.Action();
        }
    }

    public override sealed void Render(DrawingContext context)
    {
        base.Render(context);
        RenderingMeasureExtension.AddStamp();
    }

    private void BindPointerPressed()
    {
        // The handler is removed first so that repeated calls never attach it twice.
        spContainer.PointerPressed -= LsbCheck_Item_OnPointerPressed;

        if (IsActiveAction)
            spContainer.PointerPressed += LsbCheck_Item_OnPointerPressed;
    }
}
