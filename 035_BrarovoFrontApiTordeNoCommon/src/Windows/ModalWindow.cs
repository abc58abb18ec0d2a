using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Модальное окно поверх основного; может нести следующее модальное окно (Modal). Окна,
    /// создаваемые по разметке, берут кнопки из элемента ScreenSystem.xml с именем из ScreenSystemId
    /// и раскладывают их по три в строку.
    /// </summary>
    [XmlInclude(typeof(PinWindow))]
    [XmlInclude(typeof(EmployeeTabNumberWindow))]
    [XmlInclude(typeof(KitchenListWindow))]
    [XmlInclude(typeof(ErrorWindow))]
    [XmlInclude(typeof(MessageWindow))]
    [XmlInclude(typeof(SpinnerWindow))]
    [XmlInclude(typeof(ChoiceWindow))]
    [XmlInclude(typeof(ChoiceTerminalWindow))]
    [XmlInclude(typeof(OrderInfoForСompensationWindow))]
    [XmlInclude(typeof(OrderInfoForPrintChequeWindow))]
    [XmlInclude(typeof(PromoChoiceInfoWindow))]
    [XmlInclude(typeof(ProductInfoWindow))]
    [XmlInclude(typeof(PaymentWaitWindow))]
    [XmlInclude(typeof(PaymentWaitCancelWindow))]
    [XmlInclude(typeof(WriteOffWaitWindow))]
    [XmlInclude(typeof(ProcessWaitWindow))]
    [XmlInclude(typeof(ReportWindow))]
    [XmlInclude(typeof(ProgressWindow))]
    [XmlInclude(typeof(BumpLoadStatusModalWindow))]
    [XmlInclude(typeof(LoadStateUiModalWindow))]
    [XmlInclude(typeof(MobileOrdersWindow))]
    [XmlInclude(typeof(FindMobileOrderWindow))]
    [XmlInclude(typeof(MobileCancelledOrdersWindow))]
    [XmlInclude(typeof(ExpiredKitchenOrdersWindow))]
    public class ModalWindow : IEntityWithButtons
    {
        /// <summary>
        /// Default for Columns. The markup constructor reads Columns before any caller can set it,
        /// so its row count is always computed for three columns.
        /// </summary>
        private const int ColumnsOfScreenButtons = 3;

        /// <summary>
        /// Must be positive, because the Rows getter divides by it.
        /// </summary>
        public int Columns { get; set; } = ColumnsOfScreenButtons;

        /// <summary>
        /// Lower bound for Rows. The getter never reports fewer rows than the buttons fill: 7
        /// buttons in 3 columns need (7 + 3 - 1) / 3 = 3, so Rows reads 3 even after Rows = 1.
        /// </summary>
        private int rows = 1;

        /// <summary>Строк не меньше, чем нужно кнопкам, как бы они ни были заданы.</summary>
        public int Rows { get => Math.Max(rows, (Buttons.Count + Columns - 1) / Columns); set => rows = value; }

        /// <summary>
        /// Must not be set to null, because the Rows getter reads Buttons.Count.
        /// </summary>
        public List<Button> Buttons { get; set; } = new List<Button>();

        public string Message { get; set; } = string.Empty;

        /// <summary>Перестроить кнопки зоны C под этим окном.</summary>
        public bool IsUpdateZoneCMainButtons { get; set; }

        /// <summary>
        /// Declared as ModalWindow, so XmlSerializer can write a derived window here only because
        /// its type is in the XmlInclude list on this class. A new window type must be added there.
        /// </summary>
        public ModalWindow Modal { get; set; }

        /// <summary>
        /// XmlSerializer requires a public parameterless constructor, and every window type in the
        /// XmlInclude list keeps one.
        /// </summary>
        public ModalWindow()
        {
        }

        /// <summary>
        /// Кнопки из элемента screenName разметки экранов; нет элемента — окно без кнопок.
        /// </summary>
        protected ModalWindow(XElement screens, string screenName)
        {
            // A null screens, a missing screen element and an element without btn children all end
            // in an empty array rather than an exception.
            var buttons = screens?.Element(screenName)?.Elements("btn").ToArray() ?? Array.Empty<XElement>();
            Buttons = GridHelper.CreateButtonsCollectionNames(buttons);
            // Stores the count for the default three columns. With no buttons it stays 1, and with
            // 4 buttons it is (4 + 2) / 3 = 2.
            Rows = Math.Max(1, (Buttons.Count + Columns - 1) / Columns);
        }
    }

    /// <summary>
    /// Built without markup, so Buttons stays empty unless set directly, and Rows reads 1.
    /// </summary>
    public class PinWindow : ModalWindow
    {
        public PinWindow()
        {
        }

        public PinWindow(bool hasBackButton)
        {
            HasBackButton = hasBackButton;
        }

        public bool HasBackButton { get; set; }

        public string InputText { get; set; } = string.Empty;
    }

    public class EmployeeTabNumberWindow : ModalWindow
    {
        public string TitleText { get; set; } = string.Empty;
        public string InputText { get; set; } = string.Empty;
        public string Pbo { get; set; } = string.Empty;
        public string SurName { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public List<string> Lines { get; set; } = new List<string>();
        public HistoryOrders HistoryOrders { get; set; }
    }

    /// <summary>Два списка мониторов кухни: доступные (1) и включаемые (2).</summary>
    public class KitchenListWindow : ModalWindow
    {
        public string Title1 { get; set; } = string.Empty;
        public string Title2 { get; set; } = string.Empty;
        public List<PairStringString> Choice1 { get; set; } = new List<PairStringString>();
        public List<PairStringString> Choice2 { get; set; } = new List<PairStringString>();
        public int Selected1 { get; set; }
        public int Selected2 { get; set; }
    }

    /// <summary>
    /// Окно с сообщением и кнопками элемента screenName (по умолчанию — окно подтверждения).
    /// </summary>
    public class ErrorWindow : ModalWindow
    {
        public ErrorWindow()
        {
        }

        public ErrorWindow(XElement screens, string screenName)
            : base(screens, screenName ?? ScreenSystemId.confirmpopup.ToString())
        {
        }
    }

    public class MessageWindow : ModalWindow
    {
        public MessageWindow()
        {
        }

        public MessageWindow(XElement screens, string screenName) : base(screens, screenName)
        {
        }
    }

    /// <summary>Ожидание без кнопок.</summary>
    public class SpinnerWindow : ModalWindow
    {
    }

    /// <summary>
    /// Выбор из списка: ключ выбранной пары приходит как нажатие, поэтому ключи регистрируются.
    /// </summary>
    public class ChoiceWindow : ModalWindow
    {
        public ChoiceWindow()
        {
        }

        /// <summary>
        /// Takes its buttons from screenName but fills no Choices and registers no keys. The
        /// subclasses that use it set Choices themselves.
        /// </summary>
        protected ChoiceWindow(XElement screens, string screenName) : base(screens, screenName)
        {
        }

        /// <param name="isForOrder">выбор при поиске заказа (дата, касса): кнопки окна choicepopupfororder</param>
        public ChoiceWindow(string title, Dictionary<string, string> choices, XElement screens, bool isForOrder = false)
            : this(screens, (isForOrder ? ScreenSystemId.choicepopupfororder : ScreenSystemId.choicepopup).ToString())
        {
            // A null title is kept as null, replacing the empty default.
            Question = title;
            // choices must not be null. Choices, and with them SelectedPosition, follow the
            // dictionary's enumeration order, which Dictionary does not promise to be insertion
            // order.
            foreach (var choice in choices)
            {
                Choices.Add(new PairStringString { Key = choice.Key, Value = choice.Value });
                GridHelper.AddName(choice.Key);
            }
        }

        public string Question { get; set; } = string.Empty;

        public List<PairStringString> Choices { get; set; } = new List<PairStringString>();

        public int SelectedPosition { get; set; }
    }

    public class ChoiceTerminalWindow : ChoiceWindow
    {
        public ChoiceTerminalWindow()
        {
        }

        public ChoiceTerminalWindow(XElement screens) : base(screens, ScreenSystemId.choicepopupterm.ToString())
        {
        }
    }

    /// <summary>Выбор заказа для возмещения; Orders идут в том же порядке, что и Choices.</summary>
    public class OrderInfoForСompensationWindow : ChoiceWindow
    {
        public OrderInfoForСompensationWindow()
        {
        }

        /// <summary>
        /// Uses the same button set as a ChoiceWindow built with isForOrder set.
        /// </summary>
        public OrderInfoForСompensationWindow(XElement screens) : base(screens, ScreenSystemId.choicepopupfororder.ToString())
        {
        }

        public PastOrderDto[] Orders { get; set; } = Array.Empty<PastOrderDto>();
    }

    /// <summary>Выбор заказа для печати копии чека; Orders идут в том же порядке, что и Choices.</summary>
    public class OrderInfoForPrintChequeWindow : ChoiceWindow
    {
        public OrderInfoForPrintChequeWindow()
        {
        }

        public OrderInfoForPrintChequeWindow(XElement screens) : base(screens, ScreenSystemId.choicepopupforprintorder.ToString())
        {
        }

        public PastOrderDto[] Orders { get; set; } = Array.Empty<PastOrderDto>();
    }

    /// <summary>Выбор акции с описанием выбранной; isClear — выбор для отмены.</summary>
    public class PromoChoiceInfoWindow : ChoiceWindow
    {
        public PromoChoiceInfoWindow()
        {
        }

        public PromoChoiceInfoWindow(XElement screens, bool isClear)
            : base(screens, (isClear ? ScreenSystemId.choicepopupforinfocancel : ScreenSystemId.choicepopupforinfo).ToString())
        {
        }

        public string ReportName { get; set; } = string.Empty;

        public string ReportText { get; set; } = string.Empty;
    }

    public class ProductInfoWindow : ModalWindow
    {
        public ProductInfoWindow()
        {
        }

        public ProductInfoWindow(XElement screens, string info, byte[] image) : base(screens, ScreenSystemId.productinfopopup.ToString())
        {
            // Both values are stored as given, so a null info replaces the empty default of Info.
            Info = info;
            Image = image;
        }

        public string Info { get; set; } = string.Empty;

        public byte[] Image { get; set; }
    }

    public class PaymentWaitWindow : ModalWindow
    {
        public PaymentWaitWindow()
        {
        }

        public PaymentWaitWindow(XElement screens) : base(screens, ScreenSystemId.paymentwaitpopup.ToString())
        {
        }

        public string PaymentSum { get; set; } = string.Empty;
        public string CurrentValue { get; set; } = string.Empty;
        public string ChangeValue { get; set; } = string.Empty;
    }

    public class PaymentWaitCancelWindow : ModalWindow
    {
        public PaymentWaitCancelWindow()
        {
        }

        public PaymentWaitCancelWindow(XElement screens) : base(screens, ScreenSystemId.paymentwaitcancelpopup.ToString())
        {
        }

        public string PaymentSum { get; set; } = string.Empty;
        public string CurrentValue { get; set; } = string.Empty;
        public string ChangeValue { get; set; } = string.Empty;
    }

    /// <summary>Ожидание списания; NeedShutdown — UI закрывается (ожидается перезагрузка конфигурации).</summary>
    public class WriteOffWaitWindow : ModalWindow
    {
        public WriteOffWaitWindow()
        {
        }

        public WriteOffWaitWindow(XElement screens) : base(screens, ScreenSystemId.writeoffwaitpopup.ToString())
        {
        }

        public string PaymentSum { get; set; } = string.Empty;

        public bool NeedShutdown { get; set; }
    }

    /// <summary>Запуск внешней программы: ExecutablePath — команда запуска.</summary>
    public class ProcessWaitWindow : ModalWindow
    {
        public ProcessWaitWindow()
        {
        }

        public ProcessWaitWindow(XElement screens) : base(screens, ScreenSystemId.processwaitpopup.ToString())
        {
        }

        public string ExecutablePath { get; set; } = string.Empty;
    }

    public class ReportWindow : ModalWindow
    {
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>Ход загрузки по шагам.</summary>
    public class ProgressWindow : ModalWindow
    {
        public string Text { get; set; } = string.Empty;

        public List<LoadProgressStep> Steps { get; set; } = new List<LoadProgressStep>();
    }

    public class BumpLoadStatusModalWindow : ModalWindow
    {
        public string Text { get; set; } = string.Empty;

        public List<LoadProgressStep> Steps { get; set; } = new List<LoadProgressStep>();
    }

    public class LoadStateUiModalWindow : ModalWindow
    {
        public string Text { get; set; } = string.Empty;

        public List<LoadProgressStep> Steps { get; set; } = new List<LoadProgressStep>();
    }

    public class LoadProgressStep
    {
        public string StepName { get; set; } = string.Empty;

        public string StatusText { get; set; } = string.Empty;

        public InitializationStageStatus StatusType { get; set; }

        /// <summary>Цвет шага, если задан явно (иначе — по StatusType).</summary>
        public string Color { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;
    }

    /// <summary>
    /// Мобильные заказы: до шести заказов на странице и чек выбранного.
    /// </summary>
    public class MobileOrdersWindow : ModalWindow
    {
        public MobileOrdersWindow()
        {
        }

        /// <param name="showCancelButton">показывать кнопку отмены мобильного заказа (МобЗакОтм)</param>
        public MobileOrdersWindow(XElement screens, int ordersCount, bool showCancelButton, int selected)
            : base(screens, ScreenSystemId.mobileorderspopup.ToString())
        {
            // The button is kept with an empty Id instead of being removed, so the layout and Rows
            // stay as the markup gives them. Only its name is unregistered.
            if (!showCancelButton)
            {
                // Setting Id inside this loop is allowed, because only the buttons change, not the
                // Buttons list being enumerated.
                foreach (var button in Buttons.Where(b => b.Id == Id.МобЗакОтм.ToString()))
                {
                    GridHelper.RemoveName(button.Id);
                    button.Id = string.Empty;
                }
            }
        }

        public MobileOrdes[] Orders { get; set; } = Array.Empty<MobileOrdes>();

        public ReceiptItem[] Check { get; set; } = Array.Empty<ReceiptItem>();

        public string InfoText { get; set; } = string.Empty;

        public string NoOrder { get; set; } = string.Empty;

        public string Or { get; set; } = string.Empty;
    }

    public class MobileCancelledOrdersWindow : ModalWindow
    {
        public MobileCancelledOrdersWindow()
        {
        }

        public MobileCancelledOrdersWindow(XElement screens) : base(screens, ScreenSystemId.mobilecancelledorderspopup.ToString())
        {
        }

        public MobileOrdes[] Orders { get; set; } = Array.Empty<MobileOrdes>();

        public ReceiptItem[] Check { get; set; } = Array.Empty<ReceiptItem>();

        public string InfoText { get; set; } = string.Empty;
    }

    public class MobileOrdes
    {
        /// <summary>Позиция на странице; нажатие приходит как "MobileOrder " + Number.</summary>
        public string Number { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;

        public bool IsSelect { get; set; }
    }

    /// <summary>Поиск мобильного заказа по номеру (Search — введённый номер).</summary>
    public class FindMobileOrderWindow : ModalWindow
    {
        public FindMobileOrderWindow()
        {
        }

        public FindMobileOrderWindow(XElement screens) : base(screens, ScreenSystemId.finedmobileorderpopup.ToString())
        {
        }

        public string Search { get; set; } = string.Empty;
        public string InfoText { get; set; } = string.Empty;
        public string EnterNumber { get; set; } = string.Empty;
        public string Also { get; set; } = string.Empty;
    }

    /// <summary>Просроченные заказы кухни (времена уже в виде текста).</summary>
    public class ExpiredKitchenOrdersWindow : ModalWindow
    {
        public ExpiredKitchenOrder[] ExpiredKitchenOrders { get; set; } = Array.Empty<ExpiredKitchenOrder>();
    }

    public class ExpiredKitchenOrder
    {
        public int OrderNumber { get; set; }
        public string ExternalNumber { get; set; } = string.Empty;
        public string DateShown { get; set; } = string.Empty;
        public string DateBump { get; set; } = string.Empty;
        public string TimeTotal { get; set; } = string.Empty;
    }
}
