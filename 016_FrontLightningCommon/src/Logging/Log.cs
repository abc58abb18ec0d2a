/*
 * Implements ILog by passing each call to one NLog logger named "LightningFront". A static field
 * holds that logger, so all instances write through the same one.
 */
using NLog;

namespace FrontLightning.Common.Logging
{
    public class Log : ILog
    {
        private static readonly Logger CurrentLogger = LogManager.GetLogger("LightningFront");

        public void Info(string message)
        {
            CurrentLogger.Info(message);
        }

        public void Warn(string message)
        {
            CurrentLogger.Warn(message);
        }

        public void Error(string message)
        {
            CurrentLogger.Error(message);
        }
    }
}
