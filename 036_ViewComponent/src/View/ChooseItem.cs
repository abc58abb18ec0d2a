using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.View
{
    /// <summary>
    /// Класс, работающий с окном выбора наименования игнорируемого товара
    /// </summary>
    public class ChooseItem
    {
        public int selection;
        private readonly XElement loadedScreens;
        private readonly string[] names;

        /// <summary>
        /// Конструктор для работы с окошком выбора наименования игнорируемого товара
        /// </summary>
        /// <param name="chooseNames">Список наименований</param>
        /// <param name="screens">Загруженные данные о состоянии приложения</param>
        public ChooseItem(string chooseNames, XElement screens)
        {
            // Names are separated by ';'. An empty string still gives one empty entry, and a
            // trailing ';' adds an empty last choice.
            names = chooseNames.Split(';');
            loadedScreens = screens;
            selection = -1;
        }
        /// <summary>
        /// Получение окна выбора наименования игнорируемого товара
        /// </summary>
        /// <returns>Всплывающее окно с выбором наименования игнорируемого товара</returns>
        public ModalWindow GetWindow()
        {
            var question = "Выберите наименование";
            var choice = new Dictionary<string, string>();
            for (var i = 0; i < names.Length; i += 1)
            {
                // Each choice key is its index as text, so "2" selects names[2]; ProcessInput
                // parses that same key back.
                choice.Add(i.ToString(), names[i]);
            }

            // Split always returns at least one element, so after GetWindow the selection is
            // always 0, never -1.
            if (names.Any())
            {
                selection = 0;
            }

            return new ChoiceWindow(question, choice, loadedScreens, false);
        }
        /// <summary>
        /// Обработка ввода пользователя
        /// </summary>
        /// <param name="input">Пользовательский ввод</param>
        /// <param name="confirmed">Информация о подтверждении</param>
        /// <param name="cancelled">Информация об отмене</param>
        public void ProcessInput(string input, out bool confirmed, out bool cancelled)
        {
            confirmed = false;
            cancelled = false;

            // Only the exact strings "ОК" and "Отмена" confirm or cancel; any other non-numeric
            // input leaves every flag and the selection as they are.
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

            // The parsed number is stored without a range check, so a value outside names can end
            // up in selection.
            if (int.TryParse(input, out int num))
            {
                selection = num;
            }
        }
    }
}
