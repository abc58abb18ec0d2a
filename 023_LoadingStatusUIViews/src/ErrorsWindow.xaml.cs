using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using System;
using System.Linq;

namespace LoadingStatus.UI.Views;

/// <summary>
/// Окно ошибок.
/// </summary>
public partial class ErrorsWindow : Window
{
    /// <summary>
    /// Конвертер масива в строку.
    /// </summary>
    public static FuncValueConverter<string[], string> ArrayConverter { get; } = new FuncValueConverter<string[], string>(x => string.Join(Environment.NewLine, x ?? Array.Empty<string>()));
    /// <summary>
    /// Создание окна.
    /// </summary>
    public ErrorsWindow()
    {
        // Loads the XAML, whose text box shows the data context's Messages one per line; a null
        // array shows as empty text.
        InitializeComponent();
    }
}
