using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.View
{
    /// <summary>
    /// Класс, работающий с окном решения авторизации по пин-коду
    /// </summary>
    public class AuthWindow
    {
        private readonly ILogger logger;
        private const string clearButton = "ПинОчист";
        private const string backButton = "ПинНазад";

        /// <summary>
        /// Сохранённые данные о состоянии приложения
        /// </summary>
        private XElement LoadedScreens { get; set; }
        /// <summary>
        /// Конструктор для работы с окошкой решения авторизации по пин-коду
        /// </summary>
        /// <param name="screens">Загруженные данные о состоянии приложения</param>
        /// <param name="logger">Логгер</param>
        public AuthWindow(XElement screens, ILogger logger)
        {
            this.logger = logger;
            LoadedScreens = screens;
        }
        /// <summary>
        /// Получение окна решения авторизации по пин-коду
        /// </summary>
        /// <param name="message">Сообщение для всплывающего окна</param>
        /// <param name="field">Содержимое поля ввода пин-кода</param>
        /// <returns>Всплывающее окно с решением авторизации по пин-коду</returns>
        public ModalWindow GetWindow(string message, string field)
        {
            var window = new PinWindow();
            // The button set depends on whether the field is empty, so the window has to be
            // rebuilt after each keystroke to swap the back and clear keys.
            window.Buttons = GetButtons(string.IsNullOrEmpty(field));
            window.InputText = field;
            window.Message = message;

            return window;
        }

        private List<Button> GetButtons(bool isEmpty)
        {
            // Both PIN windows read the same PinCash screen layout; when it is absent the error is
            // logged and an empty button list is returned instead of throwing.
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
                    // With text already in the field the back key is shown as the clear key; with
                    // an empty field the back key stays as it is.
                    if (!isEmpty && (temp[i].Value == backButton))
                    {
                        name.Add(clearButton);
                    }
                    else
                    {
                        name.Add(temp[i].Value);
                    }
                }

                // Names are built index by index, so name[i] always pairs with temp[i]; adding or
                // skipping an entry in the loop would shift every label after it.
                buttons = GridHelper.CreateButtonsCollectionNames(temp, name);
            }

            return buttons;
        }
    }
}
