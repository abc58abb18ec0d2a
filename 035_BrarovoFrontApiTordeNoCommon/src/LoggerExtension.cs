/*
 * Adds NLog ILogger extension methods that log method entry, exit and argument values at trace
 * level, and time a scope at debug level. Compiler caller-info attributes fill in the calling
 * method's name and source file path, so call sites pass only the logger, plus name and value for
 * arguments. DebugScopeDuration returns a disposable whose stopwatch starts on creation and whose
 * elapsed milliseconds are logged on Dispose, so a using block times its body.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using NLog;

namespace Brarovo.Front.Api.TordeNo.Common
{
    public static class LoggerExtension
    {
        private const string ExitMessageTemplate = "Finished method {@MethodName}. File: {@FilePath}.";
        private const string EnterMessageTemplate = "Starting method {@MethodName}. File: {@FilePath}.";
        /// <summary>
        /// The @ prefix in these templates asks NLog to capture values structurally, so a complex
        /// argument is destructured rather than rendered through ToString.
        /// </summary>
        private const string ArgumentMessageTemplate =
            "Argument: {@ArgumentName} has value: {@ArgumentValue}. Caller method: {@MethodName}.";
        private const string ExitWithTimingMessageTemplate = "Scope task completed in {@ElapsedTimeInMs} ms. Caller method: {@MethodName} file: {@FilePath}.";


        public static void TraceMethodStart(this ILogger logger,
            [CallerMemberName] string callerMethodName = null,
            [CallerFilePath] string callerFilePath = null)
        {
            if (logger.IsTraceEnabled)
            {
                logger.Trace(EnterMessageTemplate, callerMethodName, callerFilePath);
            }
        }

        public static void TraceMethodEnd(this ILogger logger,
            [CallerMemberName] string callerMethodName = null,
            [CallerFilePath] string callerFilePath = null)
        {
            if (logger.IsTraceEnabled)
            {
                logger.Trace(ExitMessageTemplate, callerMethodName, callerFilePath);
            }
        }

        public static void TraceArgument<T>(this ILogger logger,
            string argumentName, T argumentValue, [CallerMemberName] string callerMethodName = null)
        {
            // Checking IsTraceEnabled first skips building the parameter array and boxing a
            // value-type argument when trace output is off.
            if (logger.IsTraceEnabled)
            {
                logger.Trace(ArgumentMessageTemplate, argumentName, argumentValue, callerMethodName);
            }
        }

        public static IDisposable DebugScopeDuration(this ILogger logger, [CallerMemberName] string callerMethodName = null, [CallerFilePath] string callerFilePath = null)
        {
            return new MethodTimingScope(logger, callerMethodName, callerFilePath);
        }

        private sealed class MethodTimingScope : IDisposable
        {
            private readonly string filePath;
            private readonly ILogger logger;
            private readonly string methodName;
            private readonly Stopwatch stopwatch;

            public MethodTimingScope(ILogger logger, string methodName, string filePath)
            {
                this.logger = logger;
                this.methodName = methodName;
                this.filePath = filePath;
                // The stopwatch exists only if debug logging was on at construction; otherwise it
                // stays null.
                if (this.logger.IsDebugEnabled)
                {
                    this.stopwatch = Stopwatch.StartNew();
                }
            }

            public void Dispose()
            {
                // The null check covers debug logging being switched on after construction; if it
                // was switched off meanwhile, nothing is logged.
                if (this.logger.IsDebugEnabled && this.stopwatch != null)
                {
                    this.stopwatch.Stop();
                    // ElapsedMilliseconds is a truncated whole number, so a 1.8 ms scope logs 1.
                    this.logger.Debug(ExitWithTimingMessageTemplate, this.stopwatch.ElapsedMilliseconds, this.methodName, this.filePath);
                }
            }
        }
    }
}
