using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Чек (зона A): заголовок и позиции; Selected — индекс выбранной позиции (null — нет выбора).
    /// </summary>
    public class Receipt
    {
        public ReceiptItem Header { get; set; }

        public ReceiptItem[] Items { get; set; } = System.Array.Empty<ReceiptItem>();

        public int? Selected { get; set; }

        public string NumberOrder { get; set; } = string.Empty;

        public string NumberProduct { get; set; } = string.Empty;

        /// <summary>Множитель количества для кнопки над чеком; пусто — не задан.</summary>
        public string Count { get; set; } = string.Empty;

        public string BackGroundForMessages { get; set; } = string.Empty;

        public bool SelectEnabled { get; set; } = true;

        public bool ScrollDown { get; set; }

        public bool IsStopList { get; set; }
    }

    /// <summary>
    /// Позиция чека: первая строка — сама позиция, остальные — её модификаторы.
    /// </summary>
    public class ReceiptItem
    {
        public List<ReceiptLine> Lines { get; set; } = new List<ReceiptLine>();

        /// <summary>Черта под позицией.</summary>
        public bool Line { get; set; }

        public bool Deleted { get; set; }
    }

    [XmlInclude(typeof(NormalReceiptLine))]
    [XmlInclude(typeof(WholeReceiptLine))]
    public class ReceiptLine
    {
        /// <summary>Команда, которую шлёт нажатие на строку; пусто — номер позиции.</summary>
        public string Command { get; set; } = string.Empty;

        /// <summary>Цвет текста: Red, Black, White; пусто — по умолчанию.</summary>
        public string Color { get; set; } = string.Empty;

        public string BackgroundTextColor { get; set; } = string.Empty;

        public string AlignmentForName { get; set; } = string.Empty;

        public bool ShowOnlyName { get; set; }

        public int Level { get; set; }
    }

    /// <summary>Строка позиции: количество, наименование, цена.</summary>
    public class NormalReceiptLine : ReceiptLine
    {
        public string Count { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string Price { get; set; } = string.Empty;
    }

    /// <summary>Строка во всю ширину (сообщение).</summary>
    public class WholeReceiptLine : ReceiptLine
    {
        public string Text { get; set; } = string.Empty;
    }
}
