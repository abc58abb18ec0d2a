/*
 * Loads the system and product button definitions from configured file paths. It returns the
 * product Button elements followed by the system ones, and tags each system element with
 * origin="system". It also logs the product file's size and revision. Load errors are not caught,
 * so a missing or malformed file throws to the caller.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace ComponentsLightning.Helpers
{
    public static class XmlHelper
    {
        /// <summary>
        /// Возвращает кнопки из ButtonsProduct.xml и ButtonsSystem.xml
        /// </summary>
        public static IEnumerable<XElement> ProvideButtons()
        {
            var log = LogManager.GetLogger("XmlHelper");

            // Склеиваем ButtonsSystem.xml и ButtonsProduct.xml
            var systemButtons = XElement.Load(ConfigurationHelper.GetButtonsSystemFileFullPath())
                .Elements("Button");
            
            // FileInfo is used only to log the file length.
            var productButtonsFileInfo = new FileInfo(ConfigurationHelper.GetButtonsProductFileFullPath());
            var productButtonsXml = XElement.Load(productButtonsFileInfo.FullName);
            var productButtons = productButtonsXml.Elements("Button").ToList();
            var productRevisionTag = productButtonsXml.Element("revision");
            // A missing revision element logs a placeholder instead of failing.
            var productRevision = productRevisionTag == null ? "No revision" : productRevisionTag.Value;
            log.Info($"File ButtonsProduct.xml read. Size: {productButtonsFileInfo.Length} bytes. Revision: {productRevision}");
            productButtons.AddRange(MarkAsSystem(systemButtons));

            return productButtons;
        }

        /// <summary>
        /// Changes the elements in place and returns the same sequence. The lazy Elements query
        /// yields the same element objects again when AddRange enumerates it, so the tags survive.
        /// </summary>
        private static IEnumerable<XElement> MarkAsSystem(IEnumerable<XElement> buttons)
        {
            foreach (var button in buttons)
            {
                // Overwrites any existing origin attribute.
                button.SetAttributeValue("origin", "system");
            }
            return buttons;
        }
    }
}
