/*
 * Declares a window that exposes a bindable collection of loading components and three styled
 * settings for an error window: height, width and font size, with defaults of 600, 800 and 16.
 * Each CLR property reads and writes its styled property through GetValue and SetValue, so XAML
 * bindings, styles and code all see one value. The constructor only loads the window's markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using LoadingStatus.UI.DataTypes;
using LoadingStatus.UI.Views.Controls;
using System.Collections.Generic;

namespace LoadingStatus.UI.Views;

/// <summary>
/// Окно статусов загрузки.
/// </summary>
public partial class LoadingSatusWindow : Window
{
    /// <summary>
    /// Поле привязки коллекции таксков.
    /// </summary>
    public static readonly StyledProperty<IEnumerable<ILoadingComponent>> ItemsSourceProperty = AvaloniaProperty.Register<LoadingSatusWindow, IEnumerable<ILoadingComponent>>(nameof(ItemsSource));
    /// <summary>
    /// Поле высоты окна ошибок.
    /// </summary>
    public static readonly StyledProperty<double> ErrorWindowHeightProperty = AvaloniaProperty.Register<LoadingSatusWindow, double>(nameof(ErrorWindowHeight), 600d);
    /// <summary>
    /// Поле ширины окна ошибок.
    /// </summary>
    public static readonly StyledProperty<double> ErrorWindowWidthProperty = AvaloniaProperty.Register<LoadingSatusWindow, double>(nameof(ErrorWindowWidth), 800d);
    /// <summary>
    /// Поле размера шрифта в окне ошибок.
    /// </summary>
    public static readonly StyledProperty<double> ErrorWindowFontSizeProperty = AvaloniaProperty.Register<LoadingSatusWindow, double>(nameof(ErrorWindowFontSize), 16d);

    /// <inheritdoc cref="LoadingStatusControl.ItemsSourceProperty"/>
    public IEnumerable<ILoadingComponent> ItemsSource
    {
        // ItemsSource is registered with no default value, so this returns null until something
        // assigns or binds a collection.
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }
    /// <inheritdoc cref="LoadingStatusControl.ErrorWindowHeightProperty"/>
    public double ErrorWindowHeight
    {
        // Returns the registered default of 600 until a value is set or bound.
        get => GetValue(ErrorWindowHeightProperty);
        set => SetValue(ErrorWindowHeightProperty, value);
    }
    /// <inheritdoc cref="LoadingStatusControl.ErrorWindowWidthProperty"/>
    public double ErrorWindowWidth
    {
        // Returns the registered default of 800 until a value is set or bound.
        get => GetValue(ErrorWindowWidthProperty);
        set => SetValue(ErrorWindowWidthProperty, value);
    }
    /// <inheritdoc cref="LoadingStatusControl.ErrorWindowFontSizeProperty"/>
    public double ErrorWindowFontSize
    {
        // Returns the registered default of 16 until a value is set or bound.
        get => GetValue(ErrorWindowFontSizeProperty);
        set => SetValue(ErrorWindowFontSizeProperty, value);
    }
    /// <summary>
    /// Создание.
    /// </summary>
    public LoadingSatusWindow()
    {
        // Loads the XAML markup, so the content it defines exists only after this call.
        InitializeComponent();
    }
}
