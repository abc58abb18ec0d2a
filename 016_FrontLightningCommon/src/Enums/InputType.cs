/*
 * Numbers the kinds of window and input the front handles; default(InputType) is Main. Several
 * names share one value, so ToString on such a value returns one of its names, not always the one
 * written in code. A switch can hold only one case label per value.
 */
namespace FrontLightning.Common.Enums
{
    public enum InputType
    {
        Main = 0,

        Cashier = 1,

        Additional = 2,

        AdditionalTop = 3,

        Check = 5,

        Pin = 6,

        Ingredient = 7,

        HistoryOrders = 9,

        Keyboard = 11,

        Error = 12,

        Popup = 14,

        Choice = 15,

        PaymentWait = 18,

        ApplicationClosed = 19,

        Report = 22,

        EmployeeTabNumber = 23,

        DriveThru = 24,

        MobileOrder = 25,

        Ping = 26,

        ShowSpinner = 28,

        Progress = 29,

        ProductInfo = 30,

        ProcessWait = 31,

        KitchenList = 32,

        ExpiredKitchenOrders = 33,
    
        // Names the UI (031) uses: the same kinds under the names of the agent's inputs (005 Input),
        // and the kinds of presses the UI tells apart.
        GraphicInitialized = Main,
        Block10X12X14Input = Main,
        MainHeader = AdditionalTop,
        Buttons10Input = AdditionalTop,
        AboveBlockInput = Cashier,
        MainFooter = Additional,
        UnderReceiptInput = Additional,
        CheckPopup = Check,
        ReceiptInput = Check,
        PinWindow = Pin,
        ErrorMessageWindow = Error,
        ChoiceInput = Choice,
        PaymentWaitWindow = PaymentWait,
        ReportWindow = Report,
        EmployeeTabNumberInput = EmployeeTabNumber,
        DriveThruWindowInput = DriveThru,
        MobileOrderWindowInput = MobileOrder,
        PingWindowInput = Ping,
        Spinner = ShowSpinner,
        ProgressWindow = Progress,
        ProductInfoInput = ProductInfo,
        ProcessWaitWindow = ProcessWait,
        KitchenListInput = KitchenList,
        ExpiredKitchenOrdersInput = ExpiredKitchenOrders,
        PopWindowInput = Popup,
        CommandDiagram5c = ApplicationClosed,
        /// <summary>
        /// From None on, the values are distinct and start at 100, above every window kind, so none
        /// of them equals an alias.
        /// </summary>
        None = 100,
        Block811Input = 104,
        Block34Input = 105,
        PaymentInput = 106,
        SelectPosition = 110,
        SelectHistoryOrder = 111,
        InputParameter = 112,
        Click = 113,
        FreeSum = 117,
        /// <summary>
        /// Exit, CommandDiagram5c and ApplicationClosed all equal 19, so comparisons cannot tell
        /// these three names apart.
        /// </summary>
        Exit = ApplicationClosed
    }
}
