using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Строит кнопки экранов из элементов btn разметки (значение элемента — имя кнопки, атрибуты CS и
    /// RS — занимаемые колонки и строки, SpecificType — вид элемента) и ведёт список имён, нажатие
    /// которых принимается в текущем кадре. Список очищается в начале каждого кадра (Clear).
    /// </summary>
    public static class GridHelper
    {
        private static readonly object Sync = new object();
        private static readonly List<string> Names = new List<string>();
        private static List<string> hiddenForCashType = new List<string>();
        private static Dictionary<string, List<string>> hiddenByWorkingMode = new Dictionary<string, List<string>>();

        public static void Clear()
        {
            lock (Sync)
                Names.Clear();
        }

        public static void AddName(string name)
        {
            lock (Sync)
                Names.Add(name);
        }

        /// <summary>
        /// Убирает одно вхождение имени (кнопка стала недоступной).
        /// </summary>
        public static void RemoveName(string name)
        {
            lock (Sync)
                Names.Remove(name);
        }

        /// <summary>
        /// names — имена, зарегистрированные в текущем кадре (для журнала).
        /// </summary>
        public static bool IsButtonExist(string name, out List<string> names)
        {
            lock (Sync)
            {
                names = Names.ToList();
                return !string.IsNullOrEmpty(name) && Names.Contains(name);
            }
        }

        /// <summary>
        /// Задаёт кнопки, скрытые на кассе этого типа, и скрытые по режимам работы (ключ — имя
        /// CashWorkingModes).
        /// </summary>
        public static void SetHiddenButtonList(List<string> hiddenOnCashType, Dictionary<string, List<string>> hiddenOnWorkingMode)
        {
            lock (Sync)
            {
                hiddenForCashType = hiddenOnCashType ?? new List<string>();
                hiddenByWorkingMode = hiddenOnWorkingMode ?? new Dictionary<string, List<string>>();
            }
        }

        public static bool IsButtonHiddenInWorkingMode(string name, CashWorkingModes mode)
        {
            lock (Sync)
                return hiddenByWorkingMode.TryGetValue(mode.ToString(), out var names) && names.Contains(name);
        }

        /// <summary>
        /// Одна кнопка на каждый элемент btn. Имя берётся из names[i], если список задан, иначе из
        /// значения элемента. Для экрана с именем из filters (например "Обед") имя вида
        /// "Обед/Чизбургер" даёт команду "Чизбургер", а FullName остаётся полным. Кнопка, скрытая на
        /// этом типе кассы, становится пустой (место в сетке сохраняется); имена из disabled
        /// создаются недоступными. Каждое непустое имя регистрируется для приёма нажатий.
        /// </summary>
        public static List<Button> CreateButtonsCollectionNames(XElement[] buttons, List<string> names = null,
            List<string> filters = null, List<string> disabled = null)
        {
            var result = new List<Button>();
            for (int i = 0; i < buttons.Length; i++)
            {
                var fullName = names != null && i < names.Count ? names[i] ?? string.Empty : buttons[i].Value;
                lock (Sync)
                {
                    if (hiddenForCashType.Contains(fullName))
                        fullName = string.Empty;
                }

                var id = fullName;
                var slash = fullName.IndexOf('/');
                if (slash > 0 && filters != null && filters.Contains(fullName.Substring(0, slash)))
                    id = fullName.Substring(slash + 1);

                var button = new Button
                {
                    Id = id,
                    FullName = fullName,
                    SpecificType = buttons[i].Attribute("SpecificType")?.Value,
                    ColumnSpan = int.TryParse(buttons[i].Attribute("CS")?.Value, out var cs) ? cs : 1,
                    RowSpan = int.TryParse(buttons[i].Attribute("RS")?.Value, out var rs) ? rs : 1,
                    IsEnabled = disabled == null || !disabled.Contains(fullName)
                };
                if (!string.IsNullOrEmpty(id))
                    AddName(id);
                result.Add(button);
            }

            return result;
        }
    }
}
