// Stand-in for the cash-register host: its plugins menu, where a plugin adds buttons that the cashier presses.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>
        /// Adds a button to the host's plugins menu; the callback gets the view manager of the screen the
        /// button was pressed on. Disposing the result removes the button.
        /// </summary>
        IDisposable AddButtonToPluginsMenu(string caption, Action<ValueTuple<IViewManager>> callback);
    }

    public sealed partial class InMemoryHost
    {
        private readonly List<KeyValuePair<string, Action<ValueTuple<IViewManager>>>> pluginsMenu = new();

        public IDisposable AddButtonToPluginsMenu(string caption, Action<ValueTuple<IViewManager>> callback)
        {
            var button = new KeyValuePair<string, Action<ValueTuple<IViewManager>>>(caption, callback);
            lock (pluginsMenu)
                pluginsMenu.Add(button);
            return new MenuButton(this, button);
        }

        /// <summary>
        /// The captions of the plugins menu, in the order they were added.
        /// </summary>
        public IReadOnlyList<string> PluginsMenuButtons
        {
            get { lock (pluginsMenu) return pluginsMenu.Select(b => b.Key).ToList(); }
        }

        /// <summary>
        /// The cashier presses the button with this caption; its popups are shown on the given view manager.
        /// </summary>
        public void PressPluginsMenuButton(string caption, IViewManager viewManager)
        {
            Action<ValueTuple<IViewManager>> callback;
            lock (pluginsMenu)
                callback = pluginsMenu.FirstOrDefault(b => b.Key == caption).Value
                           ?? throw new ArgumentException($"No button '{caption}' in the plugins menu.", nameof(caption));
            callback(new ValueTuple<IViewManager>(viewManager));
        }

        private sealed class MenuButton : IDisposable
        {
            private readonly InMemoryHost host;
            private readonly KeyValuePair<string, Action<ValueTuple<IViewManager>>> button;

            public MenuButton(InMemoryHost host, KeyValuePair<string, Action<ValueTuple<IViewManager>>> button)
            {
                this.host = host;
                this.button = button;
            }

            public void Dispose()
            {
                lock (host.pluginsMenu)
                    host.pluginsMenu.Remove(button);
            }
        }
    }
}
