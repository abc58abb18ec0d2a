using System;
using System.Threading;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo;
using PhotoService;

namespace FrontHost
{
    /// <summary>
    /// Does the host's part and no more: sets up the host stand-in, creates the plugin (and the photo
    /// service stand-in it calls) and keeps it running until Ctrl+C, or for the number of seconds
    /// given as the first argument.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var host = new InMemoryHost();
            host.Attach(new ConsoleLog());

            using var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };

            using (var plugin = new TordeNoPlugin())
            // The photo service the plugin's model calls, at the address of its settings.
            using (plugin.Settings == null ? null : new PhotoServiceStandIn(plugin.Settings.Common.PhotoServiceUrl, plugin.Settings.Common.CameraName))
            {
                stop.Wait(args.Length > 0 ? TimeSpan.FromSeconds(int.Parse(args[0])) : Timeout.InfiniteTimeSpan);
            }
        }
    }
}
