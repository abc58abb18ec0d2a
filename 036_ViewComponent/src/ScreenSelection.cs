/*
 * Offers a choice of main screen and tracks what the user picks. GetWindow lists every screen
 * except the current default and preselects one. ProcessInput reports OK or cancel through its out
 * flags and otherwise stores the input as the new Selection.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent
{
    public class ScreenSelection
    {
        private readonly XElement loadedScreens;
        public string Selection;

        public ScreenSelection(string defaultScreen, XElement screens)
        {
            loadedScreens = screens;
            Selection = defaultScreen;
        }

        public ModalWindow GetWindow(string currentDefaultScreen)
        {
            var title = "Выберите главный экран";
            const string lunchScreen = "Основное меню";
            const string noonScreen = "Завтраки";
            const string cafeScreen = "Кафе";
            const string nightScreen = "Ночь";

            var choices = new System.Collections.Generic.Dictionary<string, string>
                          {
                              { "Обед", lunchScreen },
                              { "Завтр", noonScreen },
                              {"Кафе", cafeScreen},
                              {"Ночь", nightScreen}
                          };

            // Removal is by key, so a currentDefaultScreen that is not one of the four keys leaves
            // all four choices; Selection then takes the first key the dictionary enumerates.
            choices.Remove(currentDefaultScreen);
            Selection = choices.First().Key;
            return new ChoiceWindow(title: title, choices: choices, screens: loadedScreens);
        }

        public void ProcessInput(string input, out bool confirmed, out bool cancelled)
        {
            confirmed = false;
            cancelled = false;

            if (input == "ОК")
            {
                confirmed = true;
                return;
            }

            if (input == "Отмена")
            {
                cancelled = true;
                return;
            }

            // Any other input is stored as it is, with no check against the offered keys.
            Selection = input;
        }
    }
}
