/*
 * Read-only display flags: diagnostic mode, cursor visibility and keeping the window on top.
 */
namespace FrontLightning.Common.Configs
{
    public interface IFrontSettings
    {
        bool DiagnosticModeEnabled { get; }
        bool ShowCursor { get; }
        bool AlwaysOnTop { get; }
    }
}
