using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Блок кнопок окна (зона C): сетка Rows x Columns; кнопки раскладываются по строкам.
    /// Prices — подписи цен по индексу кнопки.
    /// </summary>
    [XmlInclude(typeof(Block9X10))]
    [XmlInclude(typeof(Block10X12))]
    [XmlInclude(typeof(StopListBlock9X12))]
    [XmlInclude(typeof(IngredientsBlock))]
    [XmlInclude(typeof(PaymentBlock))]
    [XmlInclude(typeof(ReportBlock))]
    [XmlInclude(typeof(FunctionBlock))]
    public class Block : IEntityWithButtons
    {
        public int Columns { get; set; }

        public int Rows { get; set; }

        public List<Button> Buttons { get; set; } = new List<Button>();

        public List<string> Prices { get; set; } = new List<string>();
    }

    /// <summary>Основной экран: 9 строк по 10 кнопок под верхней строкой из 10.</summary>
    public class Block9X10 : Block
    {
        public Block9X10()
        {
            Rows = 9;
            Columns = 10;
        }
    }

    /// <summary>
    /// Экран клавиатуры (QR-код, электронный чек, номер заказа доставки).
    /// </summary>
    public class Block10X12 : Block
    {
        public Block10X12()
        {
            Rows = 10;
            Columns = 12;
        }

        /// <param name="isButtonVisible">показывать переключатель «ТЕЛЕФОН / ЭЛ.ПОЧТА» (электронный чек)</param>
        public Block10X12(byte selectedButton, bool isCapsLock, byte selectedLanguage, bool isButtonVisible) : this()
        {
            SelectedButton = selectedButton;
            IsCapsLock = isCapsLock;
            SelectedLanguage = selectedLanguage;
            IsButtonVisible = isButtonVisible;
        }

        /// <summary>Выбранный переключатель: 0 — телефон, 1 — эл. почта.</summary>
        public int SelectedButton { get; set; }

        public bool IsCapsLock { get; set; }

        /// <summary>0 — кириллица, иначе латиница.</summary>
        public byte SelectedLanguage { get; set; }

        public bool IsButtonVisible { get; set; }
    }

    /// <summary>Экран управления стоп-листом с клавиатурой поиска.</summary>
    public class StopListBlock9X12 : Block
    {
        public StopListBlock9X12()
        {
            Rows = 9;
            Columns = 12;
        }

        public StopListBlock9X12(bool isCapsLock, byte selectedLanguage) : this()
        {
            IsCapsLock = isCapsLock;
            SelectedLanguage = selectedLanguage;
        }

        public bool IsCapsLock { get; set; }

        public byte SelectedLanguage { get; set; }
    }

    /// <summary>
    /// Гриль-меню: вкладки модификаторов (TopIngridients, выбранная — SelectedButton) и до шести
    /// ингредиентов выбранной вкладки.
    /// </summary>
    public class IngredientsBlock : Block
    {
        public IngredientsBlock()
        {
            Rows = 9;
            Columns = 10;
        }

        public List<string> TopIngridients { get; set; } = new List<string>();

        public List<Ingredient> Ingridients { get; set; } = new List<Ingredient>();

        public int SelectedButton { get; set; }
    }

    public class Ingredient
    {
        /// <summary>Имя кнопки; нажатия приходят как Name, Name+"+" и Name+"-".</summary>
        public string Name { get; set; } = string.Empty;

        public string Cost { get; set; } = string.Empty;

        public bool AllowPlus { get; set; }

        public bool AllowMinus { get; set; }

        public bool ShowLine { get; set; }

        public bool IsEnabled { get; set; } = true;
    }

    /// <summary>Экран оплаты: 7 колонок, первая строка — заголовок с суммами.</summary>
    public class PaymentBlock : Block
    {
        public PaymentBlock()
        {
            Rows = 7;
            Columns = 7;
        }

        public string TotalValue { get; set; } = string.Empty;

        public string CurrentValue { get; set; } = string.Empty;

        public string ChangeValue { get; set; } = string.Empty;
    }

    /// <summary>Функциональный экран (меню менеджера и т.п.): 7 колонок, первая строка — заголовок.</summary>
    public class FunctionBlock : Block
    {
        public FunctionBlock()
        {
            Rows = 7;
            Columns = 7;
        }
    }

    /// <summary>Экран отчёта менеджера: как функциональный, кнопки отчёта неактивны.</summary>
    public class ReportBlock : FunctionBlock
    {
        public string ReportDate { get; set; } = string.Empty;

        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Строка над блоком кнопок. Сама по себе пуста; CashierInfo — сведения о кассе и кассире,
    /// Buttons10 — строка из 10 кнопок дополнительного экрана.
    /// </summary>
    [XmlInclude(typeof(CashierInfo))]
    [XmlInclude(typeof(Buttons10))]
    public class AboveBlock : IEntityWithButtons
    {
        public AboveBlock()
        {
            Rows = 1;
            Columns = 10;
        }

        public int Columns { get; set; }

        public int Rows { get; set; }

        public List<Button> Buttons { get; set; } = new List<Button>();
    }

    public class Buttons10 : AboveBlock
    {
        public List<string> Prices { get; set; } = new List<string>();
    }

    public class CashierInfo : AboveBlock
    {
        /// <summary>Имя картинки состояния кассы в SystemAssets; пусто — без картинки.</summary>
        public string StatusImage { get; set; } = string.Empty;
        public string OperationTimer { get; set; } = string.Empty;
        public string Employee { get; set; } = string.Empty;
        public string SizePortion { get; set; } = string.Empty;
        public string CashNumber { get; set; } = string.Empty;
        public string CashType { get; set; } = string.Empty;
        public string OrderCount { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public string Count { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public System.DateTime? OrderCreationTime { get; set; }
        public System.DateTime? PaymentBeginningTime { get; set; }
    }

    /// <summary>
    /// Область под чеком (зона B): история заказов; ButtonsUnder4X4 — сетка 4x4 дополнительных
    /// кнопок, UnderImageBase64 — картинка (фото машины при оплате).
    /// </summary>
    [XmlInclude(typeof(ButtonsUnder4X4))]
    [XmlInclude(typeof(UnderImageBase64))]
    public class UnderReceipt : IEntityWithButtons
    {
        public int Columns { get; set; }

        public int Rows { get; set; }

        public List<Button> Buttons { get; set; } = new List<Button>();

        public HistoryOrders HistoryOrders { get; set; }
    }

    public class ButtonsUnder4X4 : UnderReceipt
    {
        public ButtonsUnder4X4()
        {
            Rows = 4;
            Columns = 4;
        }
    }

    public class UnderImageBase64 : UnderReceipt
    {
        public string ImageBase64 { get; set; } = string.Empty;
    }

    /// <summary>
    /// История заказов: OrderItems и выбранный заказ; надписи слева, по центру и справа.
    /// </summary>
    public class HistoryOrders
    {
        public int SelectedOrder { get; set; } = -1;

        public Dto.OrderHistory.PastOrderDto[] OrderItems { get; set; } = System.Array.Empty<Dto.OrderHistory.PastOrderDto>();

        public string InfoLeft { get; set; } = string.Empty;

        public string InfoCenter { get; set; } = string.Empty;

        public string InfoRight { get; set; } = string.Empty;

        public bool IsHiddenInUnderCheckArea { get; set; }

        public bool IsHiddenZeroPrice { get; set; }
    }
}
