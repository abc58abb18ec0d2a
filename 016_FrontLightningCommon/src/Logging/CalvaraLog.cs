/*
 * Shared NLog logger, named after this class and created once when the class initializes.
 */
using System.Runtime.CompilerServices;
using NLog;

namespace FrontLightning.Common.Logging
{
    public static class CalvaraLog
    {
        public static ILogger Logger { get; } = LogManager.GetCurrentClassLogger();
    }
}
