/*
 * Builds the modal for looking up a mobile order, pre-filled with text already typed on the
 * keyboard. The screen layout and search text are captured at construction, and each Create call
 * produces a fresh window from them.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Xml.Linq;
using NLog;

namespace ViewComponent.Factories
{
    internal class FindMobileOrderFactory
    {
        private readonly XElement loadedScreens;
        private readonly string keyboardText;
        private readonly ILogger log;

        public FindMobileOrderFactory(XElement loadedScreens, string keyboardText, ILogger log)
        {
            this.loadedScreens = loadedScreens;
            this.keyboardText = keyboardText;
            this.log = log;
        }

        public ModalWindow Create()
        {
            FindMobileOrderWindow findMobileOrderWindow = null;
            try
            {
                findMobileOrderWindow = new FindMobileOrderWindow(loadedScreens);
                findMobileOrderWindow.Search = keyboardText;
            }
            catch (Exception ex)
            {
                // Any failure while building the window is logged and becomes a null result, so
                // callers must handle null.
                log.Error(ex, "{@ErrorMessage}", ex.Message);
                findMobileOrderWindow = null;
            }

            return findMobileOrderWindow;
        }
    }
}
