/*
 * Shows one order card bound to ICheckForOrderViewModel and redraws its title, background,
 * selection colours and list of positions when the view model's Updated value changes. Releasing
 * the pointer on the title or on the positions panel calls the view model's Action. The
 * subscriptions made on activation follow IsVisible and Updated on the UI thread and end on
 * deactivation. The backgroundPanel field records whether the default background is in use.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using FrontLightning.Common.Logging;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.Views.Controls.Cash.CommonControls;

public partial class CheckForOrderControl : ReactiveUserControl<ICheckForOrderViewModel>
{
    private string backgroundPanel = "#7E7E7E";
    public CheckForOrderControl()
    {
        InitializeComponent();
        // With no DataContext, Update hides the control until a view model is assigned.
        DataContext = null;
        pcPositions.pnlInScroll.PointerReleased += OrderControl_Tapped;
        pnlTitle.PointerReleased += OrderControl_Tapped;
        pcPositions.pnlInScroll.Background = Brushes.Transparent;
        pcPositions.pnlInScroll.Margin = new Thickness(0);
        this.WhenActivated(disposable =>
        {
            this.WhenAnyValue(x => x.ViewModel.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(c =>
                {
                    if (IsVisible != c) IsVisible = c;
                }).DisposeWith(disposable);

            // WhenAnyValue also emits the current value when it subscribes, so Update runs once
            // each time the control is activated.
            this.WhenAnyValue(x => x.ViewModel.Updated)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ =>
            {
                Update();
            }).DisposeWith(disposable);
        });
    }

    private void OrderControl_Tapped(object sender, PointerEventArgs e)
    {
        // The view model is read from DataContext, so a click before any model is set does
        // nothing.
        if (DataContext is ICheckForOrderViewModel model) model.Action();
    }

    private void Update()
    {
        if (this.DataContext is ICheckForOrderViewModel viewModel)
        {
            if (this.IsVisible != viewModel.IsVisible) IsVisible = viewModel.IsVisible;
            if (tbTitle.Text != viewModel.Title)
            {
                tbTitle.Text = viewModel.Title;
            }
            if (viewModel.IsShowCarPhoto && viewModel.CarPhoto != null)
            {
                try
                {
                    // The empty value marks that a photo is showing, so the else branch puts the
                    // default background back once the photo is turned off.
                    backgroundPanel = string.Empty;
                    var imageBrush = new ImageBrush(viewModel.CarPhoto)
                    {
                        Stretch = Stretch.Fill
                    };
                    pnlPositions.Background = imageBrush;
                }
                catch (Exception ex)
                {
                    // Even on failure, backgroundPanel has already been cleared, so the default
                    // background still comes back later.
                    CalvaraLog.Logger?.Error(ex.Message + ex.StackTrace);
                }
            }
            else
            {
                // The field starts at the default value, so the panel keeps its XAML background
                // until a photo has been shown once.
                if (backgroundPanel != "#7E7E7E")
                {
                    backgroundPanel = "#7E7E7E";
                    pnlPositions.Background = Brush.Parse(backgroundPanel);
                }
            }

            if (viewModel.IsSelect)
            {
                pnlTitle.Background = Brush.Parse("#8E8E8E");
                if (tbTitle.Foreground != Brushes.White)
                {
                    tbTitle.Foreground = Brushes.White;
                }
            }
            else
            {
                pnlTitle.Background = Brush.Parse("#D5CFC8");
                if (tbTitle.Foreground != Brushes.Black)
                {
                    tbTitle.Foreground = Brushes.Black;
                }
            }

            // A new list is assigned on each update, so the item control rebuilds from a snapshot
            // of Positions.
            pcPositions.ItemsSource = viewModel.Positions.ToList();
        }
        else
        {
            // With no view model, the control is hidden.
            if (this.IsVisible) this.IsVisible = false;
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
