using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.View
{
    /// <summary>
    /// Класс, работающий с окном выбора наименования игнорируемого товара
    /// </summary>
    public class GenericChooseItem<T> where T: class
    {
        private readonly T[] items;
        private readonly XElement loadedScreens;
        private readonly Func<T, string> displaySelector;

        /// <summary>
        /// Индекс выбранного элемента
        /// </summary>
        public int Selection { get; private set; }
        
        /// <summary>
        /// Выбранный элемент
        /// </summary>
        public T SelectedItem => Selection < 0 || Selection >= items.Length
            ? null
            : items[Selection];

        /// <summary>
        /// Вопрос для пользователя.
        /// </summary>
        private string Question { get; }

        /// <summary>
        /// Конструктор для работы с окошком выбора наименования игнорируемого товара
        /// </summary>
        /// <param name="items">Список элементов, из которых идет выбор</param>
        /// <param name="modalSelector">Селектор для отображения элемента в модальном окне</param>
        /// <param name="screens">Загруженные данные о состоянии приложения</param>
        /// <param name="selection">Выбранный элемент</param>
        /// <param name="question">Сообщение для выбора элемента</param>
        public GenericChooseItem(
            T[] items,
            Func<T, string> modalSelector,
            XElement screens,
            int selection = -1,
            string question = "Выберите")
        {
            this.items = items ?? throw new ArgumentNullException(nameof(items));
            displaySelector = modalSelector ?? throw new ArgumentNullException(nameof(modalSelector));
            loadedScreens = screens ?? throw new ArgumentNullException(nameof(screens));
            // The starting selection may be -1 or out of range; SelectedItem then returns null
            // instead of throwing.
            Selection = selection;
            Question = question ?? throw new ArgumentNullException(nameof(question));
        }
        /// <summary>
        /// Получение окна выбора наименования игнорируемого товара
        /// </summary>
        /// <returns>Всплывающее окно с выбором наименования игнорируемого товара</returns>
        public ModalWindow Create()
        {
            var choice = new Dictionary<string, string>();
            for (var i = 0; i < items.Length; i += 1)
            {
                // Keys are indices as text, and ProcessInput maps them back to items; the selector
                // is called once per item each time the window is built.
                choice.Add(i.ToString(), displaySelector.Invoke(items[i]));
            }

            // Create overrides any selection passed to the constructor with 0 whenever items is
            // non-empty; with an empty array the selection is kept as given.
            if (items.Any())
            {
                Selection = 0;
            }

            return new ChoiceWindow(Question, choice, loadedScreens, false);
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

            if (input == "ОК")
            {
                confirmed = true;
            }
            else if (input == "Отмена")
            {
                cancelled = true;
            }
            else if (int.TryParse(input, out var num) && num >= 0 && num < items.Length)
            {
                Selection = num;
            }
        }
    }
}
