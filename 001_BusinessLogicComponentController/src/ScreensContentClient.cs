/*
 * Builds lookup lists of product codes and sizes from two XML trees: a screens tree whose screen
 * elements hold btn children naming buttons or nested screens, and a codes tree that maps button
 * names to a code element. The constructor fills breakfast, lunch and night combo lists from fixed
 * root screens, and breakfast and lunch additional-product lists from two flat screens. Each codes
 * list is paired by index with a sizes list. After construction the lists are only read, by
 * GetComboType and GetAdditionalProduct.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Xml.Linq;
namespace BusinessLogicComponent.Controller
{
    public class ScreensContentClient
    {
        private readonly ILogger log;

        /// <summary>
        /// Each Codes list pairs by index with the Sizes list after it, so entry i of one belongs
        /// with entry i of the other; every Add site appends to both.
        /// </summary>
        private readonly List<string> breakfastComboCodes = new List<string>();
        private readonly List<string> breakfastComboSizes = new List<string>();
        private readonly List<string> lunchComboCodes = new List<string>();
        private readonly List<string> lunchComboSizes = new List<string>();
        private readonly List<string> nightComboCodes = new List<string>();
        private readonly List<string> nightComboSizes = new List<string>();

        private readonly List<string> breakfastAdditionalCodes = new List<string>();
        private readonly List<string> breakfastAdditionalSizes = new List<string>();
        private readonly List<string> lunchAdditionalCodes = new List<string>();
        private readonly List<string> lunchAdditionalSizes = new List<string>();

        private readonly XElement loadedScreens;
        private readonly XElement loadedCodes;

        /// <summary>
        /// Uses the first btn in the codes tree whose name attribute equals buttonName and stops
        /// there, whether or not it adds anything; a match without a code child also ends the
        /// search. The pair is added only when isCombo is "1" and comboSize is one of the two
        /// literal values, so a missing comboSize, read as empty, adds nothing.
        /// </summary>
        public void CheckCombo(string buttonName, List<string> comboCodes, List<string> comboSizes)
        {
            foreach (var b in loadedCodes.Elements("btn"))
            {
                if (b != null)
                {
                    if (b.Attribute("name")?.Value == buttonName)
                    {
                        var c = b.Element("code");
                        if (c == null) break;
                        var isCombo = c.Attribute("isCombo")?.Value == "1";
                        var comboSize = c.Attribute("comboSize")?.Value ?? string.Empty;
                        if (isCombo && (comboSize == "Средний" || comboSize == "Большой"))
                        {
                            comboCodes.Add(c.Value);
                            comboSizes.Add(comboSize);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Follows one level of nesting: if the button text names a screen, each btn of that screen
        /// is looked up as a combo button; otherwise the text itself is the button name. Buttons
        /// with empty text are ignored.
        /// </summary>
        private void ProcessButtonFromScreen(XElement btn, List<string> comboCodes, List<string> comboSizes)
        {
            if (btn != null && !string.IsNullOrEmpty(btn.Value))
            {
                var screen = loadedScreens.Elements(ScreenSystemId.screen.ToString()).FirstOrDefault(a => a.Attribute("name")?.Value == btn.Value);
                if (screen != null)
                {
                    var buttons = screen.Elements("btn");
                    if (buttons != null)
                    {
                        foreach (var screenBtn in buttons)
                        {
                            CheckCombo(screenBtn.Value, comboCodes, comboSizes);
                        }
                    }
                }
                else
                {
                    CheckCombo(btn.Value, comboCodes, comboSizes);
                }
            }
        }

        /// <summary>
        /// A missing root screen is only logged; the lists stay unchanged and construction goes on.
        /// </summary>
        private void ProcessRootScreen(string name, List<string> comboCodes, List<string> comboSizes)
        {
            var sc = loadedScreens.Elements(ScreenSystemId.screen.ToString()).FirstOrDefault(a => a.Attribute("name")?.Value == name);
            if (sc != null)
            {
                var buttons = sc.Elements("btn");
                if (buttons != null)
                {
                    foreach (var b in buttons)
                    {
                        ProcessButtonFromScreen(b, comboCodes, comboSizes);
                    }
                }
            }
            else
            {
                log.Warn("Screen {0} not found", name);
            }
        }

        /// <summary>
        /// Same first-match lookup as CheckCombo but with no combo filter; the size is empty when
        /// the attribute is absent.
        /// </summary>
        public void CheckProduct(string buttonName, List<string> productCodes, List<string> productSizes)
        {
            foreach (var b in loadedCodes.Elements("btn"))
            {
                if (b != null)
                {
                    if (b.Attribute("name")?.Value == buttonName)
                    {
                        var c = b.Element("code");
                        if (c == null) break;
                        var size = c.Attribute("size")?.Value ?? string.Empty;
                        productCodes.Add(c.Value);
                        productSizes.Add(size);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike ProcessRootScreen, buttons here are looked up directly and never treated as
        /// nested screens.
        /// </summary>
        private void ProcessAdditionalScreen(string name, List<string> productCodes, List<string> productSizes)
        {
            var ss = loadedScreens.Elements(ScreenSystemId.screen.ToString()).FirstOrDefault(a => a.Attribute("name")?.Value == name);
            if (ss != null)
            {
                var buttons = ss.Elements("btn");
                if (buttons != null)
                {
                    foreach (var b in buttons)
                    {
                        CheckProduct(b.Value, productCodes, productSizes);
                    }
                }
            }
            else
            {
                log.Warn("Additional screen {0} not found", name);
            }
        }

        /// <summary>
        /// The fields must be assigned before the Process calls, which read loadedScreens and
        /// loadedCodes. Two root screens feed each combo list, so a pair can be appended twice;
        /// IsComboType only tests presence, so this does not change its answers.
        /// </summary>
        public ScreensContentClient(ILogger log, XElement loadedScreens, XElement loadedCodes)
        {
            this.log = log;
            this.loadedScreens = loadedScreens;
            this.loadedCodes = loadedCodes;

            ProcessRootScreen("СтКомбо/Завтр", breakfastComboCodes, breakfastComboSizes);
            ProcessRootScreen("БлКомбо/Завтр", breakfastComboCodes, breakfastComboSizes);
            ProcessRootScreen("СтКомбо/Обед", lunchComboCodes, lunchComboSizes);
            ProcessRootScreen("БлКомбо/Обед", lunchComboCodes, lunchComboSizes);
            ProcessRootScreen("СтКомбо/Ночь", nightComboCodes, nightComboSizes);
            ProcessRootScreen("БлКомбо/Ночь", nightComboCodes, nightComboSizes);

            ProcessAdditionalScreen("ЧетвертыйВыборЗавтрак", breakfastAdditionalCodes, breakfastAdditionalSizes);
            ProcessAdditionalScreen("ЧетвертыйВыборОбед", lunchAdditionalCodes, lunchAdditionalSizes);
        }

        /// <summary>
        /// Scans until both code and size match at the same index; i &lt; Count means a match.
        /// Example: codes [A, B], sizes [M, L]: (B, L) stops at i = 1 and returns true, (B, M) runs
        /// to i = 2 and returns false.
        /// </summary>
        private bool IsComboType(string code, string size, List<string> codes, List<string> sizes)
        {
            var i = 0;
            for (; i < codes.Count && !(code == codes[i] && size == sizes[i]); i++)
            {
            }
            return i < codes.Count;
        }

        /// <summary>
        /// The flags are independent, so one code and size can belong to several meal periods or to
        /// none.
        /// </summary>
        public void GetComboType(string code, string size, out bool breakfast, out bool lunch, out bool night)
        {
            breakfast = IsComboType(code, size, breakfastComboCodes, breakfastComboSizes);
            lunch = IsComboType(code, size, lunchComboCodes, lunchComboSizes);

            night = IsComboType(code, size, nightComboCodes, nightComboSizes);
        }

        /// <summary>
        /// Only the exact string "Завтр" selects the breakfast list; any other value, null
        /// included, selects lunch. When index is not below that list's count the result is false
        /// and both outputs stay empty; with two lunch entries, index 2 returns false.
        /// </summary>
        public bool GetAdditionalProduct(string defaultScreen, int index, out string productCode, out string productSize)
        {
            productCode = string.Empty; productSize = string.Empty;
            bool result;
            if (defaultScreen == "Завтр")
            {
                result = index < breakfastAdditionalCodes.Count; 
                if (result) { productCode = breakfastAdditionalCodes[index]; productSize = breakfastAdditionalSizes[index]; }
            }
            else
            {
                result = index < lunchAdditionalCodes.Count;
                if (result) { productCode = lunchAdditionalCodes[index]; productSize = lunchAdditionalSizes[index]; }
            }
            return result;
        }
    }
}
