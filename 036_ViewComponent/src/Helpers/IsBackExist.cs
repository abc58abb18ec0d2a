/*
 * Reports whether the screen or function named by input offers a "Назад" button. The button may be
 * among the element's own btn elements or among those of the under element that its underName
 * attribute names. Only the first element with a matching name is examined.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Helpers
{
    internal class IsBackExist
    {
        public bool GetBool(XElement loadedScreens, string input, string isFunction)
        {
            var isBackExist = false;

            var root = loadedScreens;
            // An isFunction value of "1" searches function elements; any other value, including
            // null, searches screen elements.
            var name = (isFunction == "1") ? ScreenSystemId.function.ToString() : ScreenSystemId.screen.ToString();
            var screenElements = root.Elements(name);
            foreach (var screenElement in screenElements)
            {
                var xName = screenElement.Attribute("name")?.Value;
                if (xName == input)
                {
                    var isBtn = screenElement.Elements("btn"); // внутри
                    foreach (var isButton in isBtn)
                    {
                        // The match is on the exact button text, with no trimming or case folding.
                        if (isButton.Value == "Назад")
                        {
                            isBackExist = true;
                            break;
                        }
                    }

                    if (!isBackExist)
                    {
                        // When no back button is found inside, the matched element must have an
                        // underName attribute, or this line throws.
                        var underName = screenElement.Attribute("underName").Value;
                        var button = root.Elements(ScreenSystemId.under.ToString())
                            .FirstOrDefault(el => el.Attribute("name")?.Value == underName);
                        // If no under element carries that name, the result stays false.
                        var isUnderBtn = button?.Elements("btn"); // снаружи

                        if (isUnderBtn != null)
                        {
                            foreach (var isButton in isUnderBtn)
                            {
                                if (isButton.Value == "Назад")
                                {
                                    isBackExist = true;
                                    break;
                                }
                            }
                        }
                    }

                    break;
                }
            }
            return isBackExist;
        }
    }
}
