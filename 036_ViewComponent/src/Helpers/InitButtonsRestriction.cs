/*
 * Reads the buttons restriction XML file from the configured path and passes GridHelper two sets
 * of buttons to hide. One set holds the buttons hidden for the given cash type, and the other
 * holds the buttons hidden for each working mode. Do is the entry point and loads the file again
 * on every call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Helpers
{
    internal class InitButtonsRestriction
    {
        /// <summary>
        /// Selects Button elements that have a HiddenOnTerminals descendant with a string element
        /// equal to the cash type's enum name, and returns their name attributes. A matching button
        /// that lacks a name attribute makes this throw.
        /// </summary>
        private List<string> GetHiddenButtonsForCashType(CashTypes cashType, XElement buttonsRestriction)
        {
            var buttonsRestrictionForCurrentTerminalType = buttonsRestriction.Descendants("Button")
                .Where(button => button.Descendants("HiddenOnTerminals")
                    .Any(terminalElem => terminalElem.Descendants("string")
                        .Any(stringElem => stringElem.Value == cashType.ToString())));
            return buttonsRestrictionForCurrentTerminalType?.Select(ax => ax.Attribute("name").Value).ToList();
        }

        private Dictionary<string, List<string>> GetHiddenButtonsByWorkingMode(XElement buttonsRestriction)
        {
            // Only buttons with at least one string under HiddenOnWorkingMode are considered.
            var restrictedWithWorkingModes = buttonsRestriction.Descendants("Button").Where(button =>
                button.Descendants("HiddenOnWorkingMode").Any(terminalElem => terminalElem.Descendants("string").Any()))
                .ToList();

            // Only these five mode keys are collected, and a mode string that is not among them is
            // ignored. Every key is present even when its list stays empty.
            var hiddenButtons = new Dictionary<string, List<string>>()
            {
                { "Normal", new List<string>() },
                { "Delivery", new List<string>() },
                { "Refund", new List<string>() },
                { "WriteOff", new List<string>() },
                { "NonFiscalPayment", new List<string>() }
            };

            foreach (var button in restrictedWithWorkingModes)
            {
                var buttonName = button.Attribute("name")?.Value;
                var restrictedModes = button.Descendants("HiddenOnWorkingMode").Descendants("string");

                foreach (var restrictedMode in restrictedModes)
                {
                    var mode = restrictedMode.Value;

                    if (buttonName != null && mode != null)
                    {
                        if (hiddenButtons.ContainsKey(mode))
                        {
                            // A button listed twice under the same mode is added twice.
                            hiddenButtons[mode].Add(buttonName);
                        }
                    }
                }
            }

            return hiddenButtons;
        }

        private void ProcessFileWithRestrictions(CashTypes cashType, string pathToFile)
        {
            // A missing or malformed file throws from here, and this class does not catch it.
            var restrictions = XElement.Load(pathToFile);
            var buttonNamesForCashType = GetHiddenButtonsForCashType(cashType, restrictions);
            var buttonNamesByWorkingMode = GetHiddenButtonsByWorkingMode(restrictions);

            GridHelper.SetHiddenButtonList(buttonNamesForCashType, buttonNamesByWorkingMode);
        }

        public void Do(CashTypes cashType)
        {
            ProcessFileWithRestrictions(cashType, ConfigurationHelper.GetButtonsRestrictionFileFullPath());
        }
    }
}
