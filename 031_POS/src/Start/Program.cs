using System;
using Avalonia;
using Avalonia.ReactiveUI;

namespace POS;

/// <summary>
/// LightningFront: окно кассира. Первый аргумент командной строки передаётся агенту (пусто —
/// запуск компонентов связи с плагином).
/// </summary>
public static class Program
{
    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UsePlatformDetect().UseReactiveUI();
}
