namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Кнопка экрана: Id — команда, которую UI пришлёт при нажатии; FullName — полное имя кнопки из
    /// разметки экрана (по нему ищутся продукт, цена и стоп-лист).
    /// </summary>
    public class Button
    {
        public string Id { get; set; } = string.Empty;

        public string FullName { get; set; } = string.Empty;

        public ButtonStyle Style { get; set; } = ButtonStyle.Normal;

        public bool IsEnabled { get; set; } = true;

        /// <summary>Атрибут SpecificType разметки: вид элемента на UI (HeaderPage, Keyboard, ...); null — обычная кнопка.</summary>
        public string SpecificType { get; set; }

        public int RowSpan { get; set; } = 1;

        public int ColumnSpan { get; set; } = 1;
    }

    /// <summary>
    /// Пара ключ-значение списков выбора (XmlSerializer не сериализует словари).
    /// </summary>
    public class PairStringString
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
