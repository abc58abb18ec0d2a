/*
 * Resolves a button's target name to a screen, function or additional element in the loaded
 * screens and reports which kind matched. Screens are searched first, then functions, then
 * additional elements. The out flags mark a function or additional match. buttonScreenName returns
 * the resolved name, which can be a composed screen name.
 */
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Helpers
{
    internal class IsScreenName
    {
        public bool GetBool(string input, out bool isFunction, out bool isAdditional, out string buttonScreenName, XElement loadedScreens, string screenName)
        {
            var screenNameFinded = false;

            var root = loadedScreens;
            isFunction = false;
            isAdditional = false;
            buttonScreenName = input;

            var screenElements = root.Elements(ScreenSystemId.screen.ToString());
            foreach (var screenElement in screenElements)
            {
                var xName = screenElement.Attribute("name")?.Value;

                // Three forms are tried in order for each screen element. Given input "pay" and
                // screenName "main/cash", they are "pay", then "pay/main/cash", then "pay/cash",
                // which uses the part after the first slash.
                if (xName == buttonScreenName)
                {
                    screenNameFinded = true;
                    break;
                }
                if (xName == $"{buttonScreenName}/{screenName}")
                {
                    buttonScreenName = $"{buttonScreenName}/{screenName}";
                    screenNameFinded = true;
                    break;
                }
                // screenName must not be null, because IndexOf is called on it for every screen
                // element that fails the first two checks.
                if (screenName.IndexOf("/", System.StringComparison.Ordinal) != -1)
                {
                    if (xName == $"{buttonScreenName}/{screenName.Substring(screenName.IndexOf("/", System.StringComparison.Ordinal) + 1)}")
                    {
                        buttonScreenName = $"{buttonScreenName}/{screenName.Substring(screenName.IndexOf("/", System.StringComparison.Ordinal) + 1)}";
                        screenNameFinded = true;
                        break;
                    }
                }
            }

            if (!screenNameFinded)
            {
                // The function and additional searches compare only against the plain input,
                // because buttonScreenName is unchanged when no screen matched.
                var screenElementlsFunc = root.Elements(ScreenSystemId.function.ToString());
                foreach (var screenElement in screenElementlsFunc)
                {
                    var xName = screenElement.Attribute("name")?.Value;
                    if (xName != buttonScreenName) continue;
                    
                    isFunction = true;
                    screenNameFinded = true;
                    break;
                }
            }

            if (!screenNameFinded)
            {
                var screenElementlsAdd = root.Elements(ScreenSystemId.additional.ToString());
                foreach (var screenElement in screenElementlsAdd)
                {
                    var xName = screenElement.Attribute("name")?.Value;
                    if (xName != buttonScreenName) continue;
                    isAdditional = true;
                    screenNameFinded = true;
                    break;
                }
            }

            // When the result is false, both flags are false and buttonScreenName equals input.
            return screenNameFinded;
        }

    }
}
