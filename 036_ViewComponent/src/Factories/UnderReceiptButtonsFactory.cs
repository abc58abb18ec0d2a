/*
 * Builds the row of buttons shown under the receipt for one screen. Create finds the screen
 * element by name, falling back to the one named Id.Обед, and reads its underName attribute. It
 * then looks up the under element of that name in the screensElement argument. The names of that
 * element's btn children are adjusted for the price and info flags and the cash working mode
 * before GridHelper builds the buttons. Create returns null when it finds no screen, no underName
 * attribute or no matching under element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using Button = Brarovo.Front.Api.TordeNo.Common.Windows.Button;

namespace ViewComponent.Factories
{
    internal class UnderReceiptButtonsFactory
    {
        private readonly CashWorkingModes cashWorkingMode;
        private readonly XElement loadedScreens;
        private readonly string screenName;
        private readonly bool showInfo;
        private readonly bool showPrices;

        public UnderReceiptButtonsFactory(XElement loadedScreens, string screenName, bool showPrices, bool showInfo, CashWorkingModes cashWorkingMode)
        {
            this.loadedScreens = loadedScreens;
            this.screenName = screenName;
            this.showPrices = showPrices;
            this.showInfo = showInfo;
            this.cashWorkingMode = cashWorkingMode;
        }

        public UnderReceipt Create(XElement screensElement, string screenTag = "screen")
        {
            var screens = loadedScreens;
            XElement xtag = null;
            // Searches loadedScreens, not the screensElement argument, and the first child tagged
            // screenTag whose name matches is used.
            foreach (var el in screens.Elements(screenTag))
            {
                if (el.Attribute("name")?.Value == screenName)
                {
                    xtag = el;
                    break;
                }
            }

            // The fallback looks only among elements named after ScreenSystemId.screen, whatever
            // screenTag was passed.
            if (xtag == null)
                foreach (var el in screens.Elements(ScreenSystemId.screen.ToString()))
                {
                    if (el.Attribute("name")?.Value == Id.Обед.ToString())
                    {
                        xtag = el;
                        break;
                    }
                }
			
            if (xtag != null && xtag.Attribute("underName") != null)
            {
                var underName = xtag.Attribute("underName").Value;
                // The under element is looked up in screensElement, so the underName values in
                // loadedScreens must match names found there.
                var underTag = screensElement.Elements(ScreenSystemId.under.ToString()).FirstOrDefault(el => el.Attribute("name")?.Value == underName);
                if (underTag != null)
                {
                    var xTagsButtons = underTag.Elements("btn").ToArray();
                    // The names are copied so they can be replaced, while xTagsButtons keeps the
                    // original elements in the same order for GridHelper.
                    var underReceiptButtons = new List<string>();
                    foreach (var xbtn in xTagsButtons)
                    {
                        underReceiptButtons.Add(xbtn.Value);
                    }

                    // A toggle name is replaced by its paired name when its flag is set; for
                    // example, ЦеныОфОн becomes ЦеныОнОф when showPrices is true. The hidden check
                    // runs afterwards on the replaced name. A hidden button's name becomes an
                    // empty string but keeps its position in the list.
                    for (var i = 0; i < underReceiptButtons.Count; i++)
                    {
                        if (underReceiptButtons[i] == Id.ЦеныОфОн.ToString() && showPrices)
                            underReceiptButtons[i] = Id.ЦеныОнОф.ToString();

                        if (underReceiptButtons[i] == Id.ИнфоОфОн.ToString() && showInfo)
                        {
                            underReceiptButtons[i] = Id.ИнфоОнОф.ToString();
                        }

                        if (GridHelper.IsButtonHiddenInWorkingMode(underReceiptButtons[i], cashWorkingMode))
                            underReceiptButtons[i] = string.Empty;
                    }

                    var buttons = GridHelper.CreateButtonsCollectionNames(xTagsButtons, underReceiptButtons, null, null);
                    return new ButtonsUnder4X4 { Buttons = buttons };
                }
            }

            return null;
        }
    }
}
