/*
 * Produces one screens tree by merging a product XML file into a system XML file. The constructor
 * only checks and stores the two paths and the logger. Each GetScreens call loads both files again
 * and appends the product screen elements to the system document's root.
 */
using System;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration
{
    public class ScreensProvider : IScreensProvider
    {
        private readonly string pathToProductXml;
        private readonly string pathToSystemXml;
        private readonly ILogger logger;

        public ScreensProvider(string pathToSystemXml, string pathToProductXml, ILogger logger)
        {
            if (string.IsNullOrWhiteSpace(pathToSystemXml))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(pathToSystemXml));
            }

            this.pathToSystemXml = pathToSystemXml;

            if (string.IsNullOrWhiteSpace(pathToProductXml))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(pathToProductXml));
            }

            this.pathToProductXml = pathToProductXml;
            // The logger is required because every GetScreens call passes it to the loader.
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public XElement GetScreens()
        {
            // Both files are reloaded on every call, so edits on disk are picked up and each
            // caller gets a fresh tree it can change without affecting later calls.
            var systemScreens = XDocumentExtensions.LoadWithLogging(pathToSystemXml, logger);
            var productScreens = XDocumentExtensions.LoadWithLogging(pathToProductXml, logger);

            // Only finds elements when the product document's root element is named "screens";
            // otherwise this is null.
            var elements = productScreens.Element("screens")?.Elements();

            // New elements go after the system root's existing children, and adding null adds
            // nothing, so a product file with another root name leaves the system screens
            // unchanged.
            systemScreens?.Root?.Add(elements);

            return systemScreens?.Root;
        }
    }
}
