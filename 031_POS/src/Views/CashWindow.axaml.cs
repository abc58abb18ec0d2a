/*
 * Sizes the window to the primary screen, derives font sizes from its logical width and, on every
 * size change, lays out the panels as fractions of one unit taken from the window size. Once
 * activated, it follows the view model: the full-screen flag, background image path and topmost
 * flag, plus a modal descriptor whose Updated signal drives PopupChanged. PopupChanged either
 * resizes the open UniversalModal in place or closes it and builds a new UniversalModal or
 * SpinnerModal. Dialogs requested before the window opens are held in actionAfterOpen until
 * OnOpened runs. OnOpened also starts the view model with the first argument as the page.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Mixins;
using Avalonia.Layout;
using Avalonia.ReactiveUI;
using FrontLightning.Common.Configs;
using FrontLightning.Common.Enums;
using POS.ViewModels.Interfaces;
using POS.Views.Interfaces;
using POS.Views.ModalWindows;
using ReactiveUI;
using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace POS.Views;

public partial class CashWindow : ReactiveWindow<ICashWindowViewModel>, IStylesWindow
{
    /// <summary>
    /// Set only when a dialog is requested before the window has opened; OnOpened runs it once and
    /// then clears it.
    /// </summary>
    private Action? actionAfterOpen;
    /// <summary>
    /// Set by the first OnOpened; from then on, LetsGo is not called again and dialogs are shown at
    /// once instead of being deferred.
    /// </summary>
    private bool isOpened;
    private UniversalModal? dialog;
    private SpinnerModal? spinnerDialog;

    /// <summary>
    /// Last Height and Width the size handler acted on; starting at 0 makes the first real size run
    /// ResizeControls.
    /// </summary>
    private double beforeHeight = 0;
    private double beforeWidth = 0;
    /// <summary>
    /// Action type of the modal being shown; null when no modal is shown. A different type forces
    /// the dialog to be closed and rebuilt.
    /// </summary>
    private InputType? actionType = null;
    /// <summary>
    /// Size last given to the UniversalModal, used as the reference for PopupChanged's 5-pixel
    /// threshold.
    /// </summary>
    private int _modalWidth;
    private int _modalHeight;
    
    /// <summary>
    /// Only the first element is read, as the page name passed to LetsGo.
    /// </summary>
    public string[] arguments { get; set; }
    public int textSize { get; set; } = 12;
    public int textSizeSmall { get; set; } = 11;
    public int textSizeVerySmall { get; set; } = 11;
    public int FontSizeForPosition { get; set; } = 16;
    public int FontSizeForHead { get; set; } = 15;
    public int buttonsFontSize { get; set; } = 14;

    public CashWindow()
    {
        // Font sizes are computed before InitializeComponent, so they already hold screen-based
        // values when the markup loads.
        SetTextSizes();
        InitializeComponent();
        if(!CalvaraSettings.Settings.ShowCursor)
            Cursor = new Cursor(StandardCursorType.None);
        
        if(CalvaraSettings.Settings.AlwaysOnTop)
            Topmost = true;

        // The subscription is on the property's Changed stream, so the handler compares this
        // window's own Height and Width with the last values and skips layout when neither
        // changed.
        ClientSizeProperty.Changed.Subscribe(size =>
        {
            if (beforeHeight != Height || beforeWidth != Width)
            {
                beforeHeight = Height;
                beforeWidth = Width;
                ResizeControls();
            }
        });
        ChangeScreen();
        this.WhenActivated(disposable =>
        {
            // Updated serves only as a signal; its value is ignored and Modal is read again from
            // DataContext.
            this.WhenAnyValue(x => x.ViewModel!.Modal.Updated)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ => PopupChanged((DataContext as ICashWindowViewModel)?.Modal)).
                DisposeWith(disposable);

            this.WhenAnyValue(x => x.ViewModel!.CashStyle.IsFullScreen)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ => IsFullScreenChanged()).
                DisposeWith(disposable);
            
            this.WhenAnyValue(x => x.ViewModel!.CashStyle.Background)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(c => BackgroundChanged(c)).
                DisposeWith(disposable);

            this.WhenAnyValue(x => x.ViewModel!.IsPosTopmost)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ =>
                {
                    if (DataContext is ICashWindowViewModel c)
                        Topmost = c.IsPosTopmost;
                }).
                DisposeWith(disposable);
        });
    }

    private void IsFullScreenChanged()
    {
        if (DataContext is ICashWindowViewModel s)
        {
            // Full screen means no decorations and Normal state, with ChangeScreen sizing the
            // window to the screen; otherwise the window is decorated and maximized. Assignments
            // happen only when the value differs.
            var decorations = s.CashStyle.IsFullScreen ? SystemDecorations.None : SystemDecorations.Full;
            if (SystemDecorations != decorations) 
                SystemDecorations = decorations;
            var state = s.CashStyle.IsFullScreen ? WindowState.Normal : WindowState.Maximized;
            if (WindowState != state)
                WindowState = state;

            if (s.CashStyle.IsFullScreen)
                ChangeScreen();
        }
    }

    private void SetTextSizes()
    {
        // Logical width. For example, 1920 pixels at scaling 1.5 gives exactly 1280, which is
        // neither below nor above it, so textSize is 14 and textSizeSmall 13, while the other four
        // take their larger values.
        var size = Screens.Primary.Bounds.Width / Screens.Primary.Scaling;
        textSize = size < 1280 ? 12 : size > 1280 ? 20 : 14;
        textSizeSmall = size < 1280 ? 11 : size > 1280 ? 18 : 13;
        textSizeVerySmall = size < 1280 ? 10 : 14;
        FontSizeForPosition = size < 1280 ? 16 : 21;
        FontSizeForHead = size < 1280 ? 15 : 18;
        buttonsFontSize = size < 1280 ? 14 : 20;
    }

    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);
        
        // LetsGo runs only on the first open; a later OnOpened only replays the deferred action
        // and refreshes the title.
        if (!isOpened)
        {
            var page = string.Empty;
            var vm = DataContext as ICashWindowViewModel;
            if (arguments != null && arguments.Length > 0)
                page = arguments[0];
            vm?.LetsGo(page);
        }

        isOpened = true;
        if (actionAfterOpen != null)
        {
            actionAfterOpen();
            actionAfterOpen = null;
        }

        Title = !string.IsNullOrEmpty((DataContext as ICashWindowViewModel)?.Title)
            ? (DataContext as ICashWindowViewModel)?.Title
            : "Lightning Front";
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);
        if (DataContext is ICashWindowViewModel vm)
            vm.OnClosed();
    }

    private void ResizeControls()
    {
        // verControl takes 2% of the height and the rest is the layout area. For example, a
        // 1000x800 window gives 16, then 784 high, and a route width of 784*1.4 = 1097.6, capped
        // at 1000.
        var maxVerHeight = verControl.Height = Height * (2 / 100.0); //2%
        var baseWidth = Width;
        var baseHeight = Height - maxVerHeight;
        var routeWidth = (double)baseWidth;

        // In landscape, width is limited to 1.4 times the height; in portrait, the full width is
        // used.
        if (baseHeight < baseWidth)
        {
            var calculatedRatio = 1.4;
            routeWidth = baseHeight * calculatedRatio;

            if (routeWidth > baseWidth)
                routeWidth = baseWidth;
        }

        // One unit is a fourteenth of the route width: 1000/14 gives 71, so the button square is
        // 710 and the additional buttons 284.
        var unit = (int)(routeWidth / 14);
        var clBtnSize = unit * 10;
        var buttons = unit * 4;

        pnlBtns.Width = clBtnSize;
        pnlBtns.Height = clBtnSize;

        dockPnlCheckAndAdditBtns.Height = pnlBtns.Height;
        // The check and additional panels share the width left beside the button square, stacked
        // with the check panel 5.5 units high (390.5) above the rest (319.5).
        dockPnlCheckAndAdditBtns.Width = baseWidth - pnlBtns.Width;
        pnlAdditionalBtns.Width = pnlCheck.Width = dockPnlCheckAndAdditBtns.Width;

        pnlCheck.Height = unit * 5.5;
        pnlAdditionalBtns.Height = dockPnlCheckAndAdditBtns.Height - pnlCheck.Height;
        ZoneB.adtBtns.Height = ZoneB.adtBtns.Width = buttons;

        cntrlDriveThru.Height = unit * 9;
    }

    private void ChangeScreen()
    {
        var screens = Screens.All;
        if (screens == null || !screens.Any() || screens.Count <= 0)
            return;
        var screen = Screens.Primary;
        // Position is in screen pixels, while Width and Height are logical units, hence the
        // division by Scaling.
        Position = new PixelPoint(screen.Bounds.X, screen.Bounds.Y);
        var width = screen.Bounds.Width / screen.Scaling;
        var height = screen.Bounds.Height / screen.Scaling;
        if (width != Width)
            Width = width;
        if (height != Height)
            Height = height;
    }

    private async Task DoShowDialogAsync()
    {
        // Before the window opens, showing is deferred by storing DoChangeDialog for OnOpened.
        if (isOpened)
        {
            if(DataContext is IWindowWithPopupViewModel vm)
            {
                if (vm.Modal?.ActionType == InputType.Spinner)
                    await CreateSpinnerModalAsync(vm);
                else
                    await CreateUniversalModalAsync(vm);
            }
        }
        else
        {
            actionAfterOpen = DoChangeDialog;
        }

        return;
    }

    private async Task CreateUniversalModalAsync(IWindowWithPopupViewModel viewModel)
    {
        // Modal Width and Height are factors of the button panel size, e.g. 0.8 of 710 gives 568.
        _modalWidth = FloorMultiplyToInt(pnlBtns.Width, viewModel.Modal.Width);
        _modalHeight = FloorMultiplyToInt(pnlBtns.Height, viewModel.Modal.Height);
        
        dialog = new UniversalModal
        {
            BaseWidth = pnlBtns.Width,
            BaseHeight = pnlBtns.Height,
            WindowStartupLocation = WindowStartupLocation.Manual,
            Background = Background,
            SystemDecorations = SystemDecorations.None,
            Width = _modalWidth,
            Height = _modalHeight,
        };
        dialog.Position = CalculatePopupPosition(dialog);
        dialog.DataContext = viewModel.Modal;
        await dialog.ShowDialog(this);
    }

    private PixelPoint CalculatePopupPosition(Window popup)
    { 
        // Centers the popup on this window, converting logical sizes to pixels with RenderScaling.
        // With Position 0, a width of 1000, scaling 1 and a 568-wide popup, X is 500 - 284 = 216.
        var mainWindowCenterX = Position.X + (FrameSize?.Width ?? Width) / 2 * RenderScaling;
        var mainWindowCenterY = Position.Y + ((FrameSize?.Height ?? Height) / 2 * RenderScaling);

        var popupX = mainWindowCenterX - popup.Width / 2 * RenderScaling;
        var popupY = mainWindowCenterY - (popup.Height) / 2 * RenderScaling ;
          
        return new PixelPoint((int)popupX, (int)popupY);
    }

    private async Task CreateSpinnerModalAsync(IWindowWithPopupViewModel viewModel)
    {
        spinnerDialog = new SpinnerModal
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen,
            Background = Background,
            SystemDecorations = SystemDecorations.None,
            DataContext = viewModel.Modal
        };
        await spinnerDialog.ShowDialog(this);
    }
    
    private void DoCloseDialog()
    {
        if (dialog != null)
        { 
            dialog.Close();
        }

        if (spinnerDialog != null)
        {
            spinnerDialog.Close();
        }
    }

    private void DoChangeDialog()
    {
        // The new dialog is started without awaiting, since ShowDialog's task completes only when
        // that dialog closes.
        DoCloseDialog();
        _ = DoShowDialogAsync();
    }

    private void BackgroundChanged(string newPath)
    {
        // A path that is not an existing file leaves the current background unchanged, but pnlCash
        // is made visible either way.
        if (File.Exists(newPath))
        {
            var brush = new ImageBrush(new Bitmap(newPath))
            {
                Stretch = Stretch.Fill
            };
            Background = brush;
        }

        if (!pnlCash.IsVisible)
            pnlCash.IsVisible = true;
    }

    private void PopupChanged(IPopupWindowViewModel modal)
    {
            if (modal?.ActionType != null)
            { 
                // A new action type always rebuilds the dialog, whatever its size.
                if(actionType != modal.ActionType)
                {
                    actionType = modal.ActionType;
                    DoChangeDialog();
                    return;
                }
                
                if (dialog == null || modal == null) 
                    return;

                var w = FloorMultiplyToInt(pnlBtns.Width, modal.Width);
                var h = FloorMultiplyToInt(pnlBtns.Height, modal.Height);
                if ((int)dialog.Width != w || (int)dialog.Height != h)
                {
                    // Small changes resize in place: with 568 stored, 570 differs by 2 and is
                    // applied directly, while 580 differs by 12 and rebuilds the dialog.
                    if (Math.Abs(_modalHeight - h) > 5 || Math.Abs(_modalWidth - w) > 5)
                    {
                          DoChangeDialog();
                    }
                    else
                    {
                        _modalHeight = h;
                        _modalWidth = w;
                        dialog.Width = _modalWidth;
                        dialog.Height = _modalHeight;
                        dialog.Position = CalculatePopupPosition(dialog);
                    }
                }
            }
            else
            {
                // A null action type means no modal should be shown, so any open dialog is closed.
                actionType = null;
                DoCloseDialog();
            }
    }

    /// <summary>
    /// Truncates toward lower values, e.g. 710 * 0.75 = 532.5 gives 532.
    /// </summary>
    private int FloorMultiplyToInt(double v, double w) => (int)Math.Floor(v * w);
}
