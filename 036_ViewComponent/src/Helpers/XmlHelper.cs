/*
 * Reads button definitions from two XML files, a product file and a system file, and builds lookup
 * tables from them. ProvideButtons merges their top-level Button elements, product entries first,
 * and tags the system entries with origin="system". GetButtonsWithCommands maps button names to
 * "path isModal" strings taken from Command elements. GetButtonsReportCodes maps button names to
 * ReportId values taken from Code elements. Both log missing parts as warnings, and on any
 * exception they log it and return an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace ViewComponent.Helpers
{
    public static class XmlHelper
    {
        public static Dictionary<string, string> GetButtonsWithCommands(ILogger log)
        {
            var commands = new Dictionary<string, string>();
            try
            {
                var buttons = ProvideButtons(log);
                // Command elements are found at any depth below each Button, and the button name
                // comes from the Command's direct parent.
                var elements = buttons.Descendants("Command");
                foreach (var command in elements)
                {
                    var nameBtn = command.Parent?.Attribute("name")?.Value;
                    if (string.IsNullOrWhiteSpace(nameBtn))
                    {
                        log.Warn("Не найдено наименование кнопки для команды {@CommandName}.", command.Name);
                    }

                    // A missing Path or IsModal only logs a warning; the IsModal parse below
                    // decides whether the entry is kept.
                    var path = command.Element("Path")?.Value;
                    if (string.IsNullOrWhiteSpace(path))
                    {
                        log.Warn("Не найден путь до исполняемого файла для кнопки {0}.", nameBtn);
                    }

                    var isModal = command.Element("IsModal")?.Value;
                    if (string.IsNullOrWhiteSpace(isModal))
                    {
                        log.Warn("Не найдено значение IsModal для кнопки {0}.", nameBtn);
                    }

                    // Entries without a button name are skipped, and for a duplicate name the
                    // first (product) entry is kept.
                    if (string.IsNullOrWhiteSpace(nameBtn) || commands.ContainsKey(nameBtn)) continue;
                    // The entry is kept only when IsModal parses as a boolean ("true" or "false",
                    // in any case). For example, Path "run.exe" with IsModal "True" is stored as
                    // "run.exe True".
                    if (bool.TryParse(isModal, out _))
                    {
                        commands.Add(nameBtn, $"{path} {isModal}");
                    }
                    else
                    {
                        log.Warn("Не удалось преобразовать {0} в булево значение.", isModal);
                    }
                }

                return commands;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return new Dictionary<string, string>();
            }
        }

        public static Dictionary<string, string> GetButtonsReportCodes(ILogger log)
        {
            var result = new Dictionary<string, string>();
            try
            {
                var buttons = ProvideButtons(log);
                var elements = buttons.Descendants("Code");
                foreach (var element in elements)
                {
                    var btnName = element.Parent?.Attribute("name")?.Value;
                    if (string.IsNullOrWhiteSpace(btnName))
                    {
                        log.Warn("Не найдено наименование кнопок с кодами {0}.", element.Name);
                    }

                    var code = element.Element("ReportId")?.Value;
                    if (string.IsNullOrWhiteSpace(code))
                    {
                        log.Warn("Не найден код для кнопки отчетов {0}.", btnName);
                    }

                    // Entries without a button name are skipped, and for a duplicate name the
                    // first (product) entry is kept.
                    if (string.IsNullOrWhiteSpace(btnName) || result.ContainsKey(btnName)) continue;
                    // A missing ReportId still adds the button name, with a null or blank code.
                    result.Add(btnName, code);
                }

                return result;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return new Dictionary<string, string>();
            }
        }

        public static IEnumerable<XElement> ProvideButtons(ILogger log)
        {
            // Both files are loaded on every call. A missing or malformed file throws to the
            // caller, where the two Get methods catch it.
            var xmlFilePath = ConfigurationHelper.GetButtonsSystemFileFullPath();
            var xmlFile = XElement.Load(xmlFilePath);
            var buttons = xmlFile.Elements(XName.Get("Button"));
            var productButtonsFile = new FileInfo(ConfigurationHelper.GetButtonsProductFileFullPath());
            var xmlProduct = XElement.Load(productButtonsFile.FullName);
            var productButtons = xmlProduct.Elements(XName.Get("Button")).ToList();
            // Only the product file's revision element is logged, and "No revision" is logged when
            // it is absent.
            var revision = xmlProduct.Element("revision")?.Value ?? "No revision";
            log.Info("File {@FileName} read. Size: {@FileSize} bytes. Revision: {@Revision}", "ButtonsProduct.xml", productButtonsFile.Length, revision);
            // Appending the system buttons after the product buttons is what puts the product
            // entries first in the merged list.
            productButtons.AddRange(MarkAsSystem(buttons));
            return productButtons;
        }

        private static IEnumerable<XElement> MarkAsSystem(IEnumerable<XElement> buttons)
        {
            foreach (var button in buttons)
            {
                // SetAttributeValue changes the loaded elements in place, adding the origin
                // attribute or overwriting an existing one.
                button.SetAttributeValue("origin", "system");
            }
            return buttons;
        }
    }
}
