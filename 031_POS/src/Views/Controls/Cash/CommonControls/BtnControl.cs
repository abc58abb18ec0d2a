/*
 * A reactive Avalonia button view that mirrors an IButtonContentViewModel. On activation it binds
 * the click command and subscribes, on the UI thread, to the view model's visibility,
 * additional-info and Update properties. Each Update change runs UpdatedState, which syncs the
 * enabled state, stop label, foreground brushes and the three text labels, then calls GetImages.
 * GetImages remembers the last image paths and enabled flag in instance fields, so images are
 * reloaded through the static image storage only when one of them changes.
 */
#nullable disable
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using FrontLightning.Common.Cache;
using FrontLightning.Common.Logging;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using Splat;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace POS.Views.Controls.Cash.CommonControls;

public partial class BtnControl : ReactiveUserControl<IButtonContentViewModel>
{
    /// <summary>
    /// Foreground brush for the pressed state, set by UpdatedState: Transparent when the pressed
    /// text color is empty, Black when it cannot be parsed.
    /// </summary>
    public IBrush PrsOverFrg { get; set; }

    /// <summary>
    /// Resolved from the Splat locator on first access and cached in a static field shared by every
    /// instance; if no service is registered it stays null, is looked up again on the next access,
    /// and the ?. calls below skip image loading.
    /// </summary>
    protected static IImagesStorage ImagesStorage
    {
        get
        {
            return imagesStorage ??= Locator.Current.GetService<IImagesStorage>();
        }
    }

    private static IImagesStorage imagesStorage;

    // Source images path, used to deside either or not to update image binding
    private string normalImage = string.Empty;

    private string pressImage = string.Empty;

    /// <summary>
    /// Last enabled flag applied to images; it is separate from the control's own IsEnabled
    /// property.
    /// </summary>
    private bool isEnabled = true;

    public BtnControl()
    {
        InitializeComponent();

        // The control starts hidden with no DataContext until the bound view model reports
        // otherwise.
        DataContext = null;
        IsVisible = false;

        this.WhenActivated(disposable =>
        {
            this.BindCommand(this.ViewModel, vm => vm.ClickCommand, v => v.btnMain).DisposeWith(disposable);

            this.WhenAnyValue(x => x.ViewModel.IsVisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(c => { if (IsVisible != c) { IsVisible = c; } }).DisposeWith(disposable);

            this.WhenAnyValue(x => x.ViewModel.IsVisibleAddtitionInfo)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(c =>
                {
                    // Content is refreshed only when the label turns visible; hiding it leaves the
                    // old content in place.
                    if (lbAdditInfo.IsVisible != c)
                    {
                        lbAdditInfo.IsVisible = c;
                        if (c)
                        {
                            if (lbAdditInfo.Content != ViewModel?.AddtitionInfo)
                            {
                                lbAdditInfo.Content = ViewModel?.AddtitionInfo;
                            }
                        }
                    }
                }).DisposeWith(disposable);

            // Update acts only as a trigger; its value is ignored.
            this.WhenAnyValue(x => x.ViewModel.Update)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ => UpdatedState()).DisposeWith(disposable);
        });
    }

    private void UpdatedState()
    {
        // Normal button, otherwise don't react any-wise visibilities
        if (this.DataContext is IButtonContentViewModel viewModel)
        {
            if (IsEnabled != viewModel.IsEnabled)
            {
                IsEnabled = viewModel.IsEnabled;
            }

            // lbStop is shown exactly when the button is disabled.
            if (IsEnabled && lbStop.IsVisible)
            {
                lbStop.IsVisible = false;
            }
            else if (!IsEnabled && !lbStop.IsVisible)
            {
                lbStop.IsVisible = true;
            }

            // Visibilities
            IsVisible = viewModel.IsVisible;

            imgNoImage.IsVisible = !viewModel.IsImage;
            lbAdditInfo.Content = viewModel.AddtitionInfo;
            lbAdditInfo.IsVisible = viewModel.IsVisibleAddtitionInfo;

            if (IsEnabled)
            {
                // With a normal style, an empty text color gives transparent text; a missing style
                // or an unparsable color falls back to black, and a disabled button is always
                // white.
                if (viewModel.StyleNormal != null && string.IsNullOrEmpty(viewModel.StyleNormal.TextColor))
                {
                    btnMain.Foreground = new SolidColorBrush(Colors.Transparent);
                }
                else
                {
                    if (viewModel.StyleNormal != null && Avalonia.Media.Color.TryParse(viewModel.StyleNormal.TextColor, out var tmpColorNormal))
                    {
                        btnMain.Foreground = new SolidColorBrush(tmpColorNormal);
                    }
                    else
                    {
                        btnMain.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
            }
            else
            {
                btnMain.Foreground = new SolidColorBrush(Colors.White);
            }

            // Pressed
            string pColor;
            if (viewModel.StyleNormal != null)
            {
                // Without a pressed style the normal text color is reused, so a normal color of
                // "#FF0000" gives a red pressed brush.
                pColor = viewModel.StylePressed != null ? viewModel.StylePressed.TextColor : viewModel.StyleNormal.TextColor;
            }
            else
            {
                pColor = viewModel.StylePressed != null ? viewModel.StylePressed.TextColor : string.Empty; ;
            }

            if (string.IsNullOrEmpty(pColor))
            {
                PrsOverFrg = new SolidColorBrush(Colors.Transparent);
            }
            else
            {
                if (Avalonia.Media.Color.TryParse(pColor, out var pTextColor))
                {
                    PrsOverFrg = new SolidColorBrush(pTextColor);
                }
                else
                {
                    PrsOverFrg = new SolidColorBrush(Colors.Black);
                }
            }

            // Image buttons blank their labels; text buttons fill them from the view model.
            if (viewModel.IsImage)
            {
                lbFirst.Content = string.Empty;
                lbSecond.Content = string.Empty;
                lbThird.Content = string.Empty;
            }
            else
            {
                SetNoImageButton();
            }

            // Text must hold at least three entries. Label visibility follows the view model text
            // even when the content was blanked above.
            lbFirst.IsVisible = !string.IsNullOrEmpty(viewModel.Text[0]);
            lbSecond.IsVisible = !string.IsNullOrEmpty(viewModel.Text[1]);
            lbThird.IsVisible = !string.IsNullOrEmpty(viewModel.Text[2]);
        }
        else
        {
            // No viewmodel - no visibility, can't see to another button
            IsVisible = false;
        }

        // Called even without a view model; GetImages then does nothing.
        GetImages();
    }

    private void GetImages()
    {
        // Without a normal style nothing changes, and the previous image sources stay in place.
        if (this.DataContext is IButtonContentViewModel viewModel && viewModel.StyleNormal != null)
        {
            var styleNormal = viewModel.StyleNormal;
            var stylePressed = viewModel.StylePressed ?? styleNormal;

            var nImgPath = styleNormal.ImagePath;
            var pImgPath = stylePressed.ImagePath;
            var enabled = viewModel.IsEnabled;

            // Updating images takes <b>a lot</b> of time, so we need to minimize these updates
            if (nImgPath != normalImage || pImgPath != pressImage || isEnabled != enabled)
            {
                // The cache is updated before loading, so a failing load is not retried until a
                // path or the enabled flag changes.
                isEnabled = enabled;
                normalImage = nImgPath;
                pressImage = pImgPath;

                try
                {
                    imgNoImage.Source = ImagesStorage?.Get(normalImage, true);
                    // imgNoImage.IsVisible was set from !IsImage in UpdatedState. Text buttons get
                    // the normal image tinted with each style's color, or no image when the color
                    // is missing or unparsable.
                    if (imgNoImage.IsVisible)
                    {

                        if (!string.IsNullOrEmpty(styleNormal.Color) && Avalonia.Media.Color.TryParse(styleNormal.Color, out var color))
                        {
                            imgNormal.Source = ImagesStorage?.Get(normalImage, IsEnabled, color);
                        }
                        else
                        {
                            imgNormal.Source = null;
                        }
                        if (!string.IsNullOrEmpty(stylePressed.Color) && Avalonia.Media.Color.TryParse(stylePressed.Color, out var pColor))
                        {
                            imgPressed.Source = ImagesStorage?.Get(normalImage, true, pColor);
                        }
                        else
                        {
                            imgPressed.Source = null;
                        }
                    }
                    else
                    {
                        // Image buttons load the pressed image from its own path.
                        imgNormal.Source = ImagesStorage?.Get(normalImage, IsEnabled);
                        imgPressed.Source = ImagesStorage?.Get(pressImage, true);
                    }
                }
                catch (Exception ex)
                {
                    // On failure the error is logged and the button falls back to its text layout
                    // with both images cleared.
                    CalvaraLog.Logger?.Error(string.Format("{0}-{1}", ex.Message, ex.StackTrace));
                    SetNoImageButton();
                    imgPressed.Source = null; ;
                    imgNormal.Source = null; ;
                    imgNoImage.IsVisible = true;
                }
            }
        }
    }

    private void SetNoImageButton()
    {
        if (this.DataContext is IButtonContentViewModel viewModel)
        {
            lbFirst.Content = viewModel.Text[0];
            lbSecond.Content = viewModel.Text[1];
            lbThird.Content = viewModel.Text[2];
            // When IsStretched is set, the title may scale both up and down; otherwise it only
            // shrinks to fit.
            vbTitle.StretchDirection = viewModel.IsStretched ? StretchDirection.Both : StretchDirection.DownOnly;
        }
    }
    public sealed override void Render(DrawingContext context)
    {
        base.Render(context);

        // Records a stamp after each render pass.
        RenderingMeasureExtension.AddStamp();
    }
}
