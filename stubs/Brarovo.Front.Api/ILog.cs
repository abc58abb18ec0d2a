// Stand-in for the cash-register host's API: the host's log that a plugin writes to.
using System;

namespace Brarovo.Front.Api
{
    public interface ILog
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message);
    }

    /// <summary>
    /// The stand-in host writes its log to the console.
    /// </summary>
    public sealed class ConsoleLog : ILog
    {
        public void Info(string message) => Write("INFO", message);

        public void Warn(string message) => Write("WARN", message);

        public void Error(string message) => Write("ERROR", message);

        private static void Write(string level, string message) =>
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} host {level} {message}");
    }
}
