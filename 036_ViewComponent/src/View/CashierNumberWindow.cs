using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.View
{
    /// <summary>
    /// Класс, работающий с окном авторизации кассира по цифровому коду
    /// </summary>
    public class CashierNumberWindow
    {
        private readonly ILogger logger;
        private const string clearButton = "ПинОчист";
        private const string backButton = "ПинНазад";

        /// <summary>
        /// Сохранённые данные о состоянии приложения
        /// </summary>
        private XElement LoadedScreens { get; set; }
        /// <summary>
        /// Конструктор для работы с окошкой авторизации кассира по цифровому коду
        /// </summary>
        /// <param name="screens">Загруженные данные о состоянии приложения</param>
        /// <param name="logger">Логгер</param>
        public CashierNumberWindow(XElement screens, ILogger logger)
        {
            this.logger = logger;
            LoadedScreens = screens;
        }
        /// <summary>
        /// Получение окна авторизации кассира по цифровому коду
        /// </summary>
        /// <param name="message">Сообщение для всплывающего окна</param>
        /// <param name="field">Содержимое поля ввода цифрового кода</param>
        /// <returns>Всплывающее окно с авторизации кассира по цифровому коду</returns>
        public ModalWindow GetWindow(string message, string field)
        {
            var window = new PinWindow();
            window.Buttons = GetButtons(string.IsNullOrEmpty(field));
            window.InputText = field;
            window.Message = message;

            return window;
        }

        private List<Button> GetButtons(bool isEmpty)
        {
            // Uses the same PinCash screen as the PIN window; a missing screen is logged and
            // yields an empty button list.
            XElement screen = LoadedScreens.Element(ScreenSystemId.pinpopup.ToString());
            var buttons = new List<Button>();
            if (screen == null)
            {
                logger.Error("Can't find screen {@ScreenId}", ScreenSystemId.pinpopup);
            }
            else
            {
                List<string> name = new List<string>();
                XElement[] temp = screen.Elements("btn").ToArray();

                for (int i = 0; i < temp.Length; i++)
                {
                    // A non-empty field turns the back key into the clear key, so the operator can
                    // wipe the typed code instead of leaving the window.
                    if (!isEmpty && (temp[i].Value == backButton))
                    {
                        name.Add(clearButton);
                    }
                    else
                    {
                        name.Add(temp[i].Value);
                    }
                }

                // Labels line up with the button elements by index, so the loop must add exactly
                // one name per element.
                buttons = GridHelper.CreateButtonsCollectionNames(temp, name);
            }

            return buttons;
        }
    }
}
