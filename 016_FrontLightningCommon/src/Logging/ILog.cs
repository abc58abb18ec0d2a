/*
 * Minimal logging contract with one method per severity: info, warning and error.
 */
namespace FrontLightning.Common.Logging
{
    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
    }
}
