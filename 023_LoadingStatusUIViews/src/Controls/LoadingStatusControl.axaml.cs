/*
 * Lists loading components and reacts when one that has messages is tapped. A callback supplied by
 * the caller handles the tap if one was set; otherwise a modal errors window opens, sized from
 * this control's styled properties. The tap handler reads the tapped control's DataContext, so
 * items must be bound to ILoadingComponent instances.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using LoadingStatus.UI.DataTypes;

namespace LoadingStatus.UI.Views.Controls
{
    public partial class LoadingStatusControl : UserControl
    {
        public static readonly StyledProperty<IEnumerable<ILoadingComponent>?> ItemsSourceProperty =
            AvaloniaProperty.Register<LoadingStatusControl, IEnumerable<ILoadingComponent>?>(nameof(ItemsSource));

        /// <summary>
        /// The NaN default is copied straight into the errors window's Height, and the width
        /// property below is used the same way for Width.
        /// </summary>
        public static readonly StyledProperty<double> ErrorWindowHeightProperty =
            AvaloniaProperty.Register<LoadingStatusControl, double>(nameof(ErrorWindowHeight),double.NaN);

        public static readonly StyledProperty<double> ErrorWindowWidthProperty =
            AvaloniaProperty.Register<LoadingStatusControl, double>(nameof(ErrorWindowWidth),double.NaN);

        /// <summary>
        /// NaN means the errors window keeps its own font size, because the tap handler assigns
        /// FontSize only when this value is a number.
        /// </summary>
        public static readonly StyledProperty<double> ErrorWindowFontSizeProperty =
            AvaloniaProperty.Register<LoadingStatusControl, double>(nameof(ErrorWindowFontSize),double.NaN);

        /// <summary>
        /// Stays null until SetTappedCallback is called, and while null the tap handler falls back
        /// to opening an ErrorsWindow.
        /// </summary>
        private Action<Control, ILoadingComponent> tappedCallback;

        public IEnumerable<ILoadingComponent>? ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public double ErrorWindowHeight
        {
            get { return GetValue(ErrorWindowHeightProperty); }
            set { SetValue(ErrorWindowHeightProperty, value); }
        }

        public double ErrorWindowWidth
        {
            get { return GetValue(ErrorWindowWidthProperty); }
            set { SetValue(ErrorWindowWidthProperty, value); }
        }

        public double ErrorWindowFontSize
        {
            get { return GetValue(ErrorWindowFontSizeProperty); }
            set { SetValue(ErrorWindowFontSizeProperty, value); }
        }

        public LoadingStatusControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A later call replaces the earlier callback, and passing null restores the built-in
        /// errors window.
        /// </summary>
        public void SetTappedCallback(Action<Control, ILoadingComponent> callback)
        {
            tappedCallback = callback;
        }

        private void InputElement_OnTapped(object? sender, TappedEventArgs e)
        {
            if (sender is Control control)
            {
                if (control.DataContext is ILoadingComponent component)
                {
                    // Components with a null or empty Messages array ignore taps entirely.
                    if (component.Messages != null && component.Messages.Length > 0)
                    {
                        if (tappedCallback != null)
                        {
                            tappedCallback(control, component);
                            // The return stops the default window from also opening after the
                            // callback runs.
                            return;
                        }

                        // The window that hosts this control becomes the dialog's owner, and the
                        // dialog copies its Topmost setting.
                        Window mainWindow = TopLevel.GetTopLevel(this) as Window;
                        ErrorsWindow window = new ErrorsWindow()
                        {
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            DataContext = component,
                            Width = ErrorWindowWidth,
                            Height = ErrorWindowHeight,
                            Topmost = mainWindow.Topmost
                        };
                        if (!double.IsNaN(ErrorWindowFontSize))
                        {
                            window.FontSize = ErrorWindowFontSize;
                        }
                        // The dialog is modal over its owner, and its result is not awaited.
                        window.ShowDialog(mainWindow);
                    }
                }
            }
        }

        /// <summary>
        /// Gives bindings the same check used on tap: ["x"] gives true, while an empty array or
        /// null gives false.
        /// </summary>
        public static FuncValueConverter<string[]?, bool> ArrayIsNotEmptyOrNullConverter { get; } =
            new(num => num is { Length: > 0 });
    }
}
