using System;
using System.Threading;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.UI;
using PhotoService;

namespace FrontHost
{
    /// <summary>
    /// Does the host's part and no more: sets up the host stand-in, creates the plugin (and the photo
    /// service stand-in it calls) and keeps it running until Ctrl+C, or for the number of seconds
    /// given as the first argument. Meanwhile the console is the cashier at the host's plugins menu.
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
                new Thread(() => PluginsMenu(host)) { IsBackground = true }.Start();
                stop.Wait(args.Length > 0 ? TimeSpan.FromSeconds(int.Parse(args[0])) : Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>
        /// Lists the plugins menu and presses the button whose number is typed; its popups are answered
        /// on the console. Ends at the end of the input.
        /// </summary>
        private static void PluginsMenu(InMemoryHost host)
        {
            var viewManager = new TextViewManager(Console.In, Console.Out);
            while (true)
            {
                var buttons = host.PluginsMenuButtons;
                Console.WriteLine("Plugins menu:");
                for (var i = 0; i < buttons.Count; i++)
                    Console.WriteLine($"  {i}: {buttons[i]}");
                Console.Write("Button number to press: ");
                var line = Console.ReadLine();
                if (line == null)
                    return;
                if (!int.TryParse(line, out var index) || index < 0 || index >= buttons.Count)
                    continue;
                try
                {
                    host.PressPluginsMenuButton(buttons[index], viewManager);
                }
                catch (Exception ex)
                {
                    PluginContext.Log.Error($"Plugins menu button '{buttons[index]}' failed: {ex}");
                }
            }
        }
    }
}
