/*
 * Lists the window screens and modes as one flat set, with each member numbered from 0 in
 * declaration order. Related members share prefixes such as Storno, PrintCheque and WriteOff.
 * Nothing in the enum itself restricts which state may follow which.
 */
using System;

namespace Entities.Enums
{
    /// <summary>
    /// No member has an assigned value, so each member's number is its position; inserting or
    /// reordering members changes the numbers of every later member.
    /// </summary>
    public enum WindowState
    {
        /// <summary>
        /// Products is 0, so it is the default value of an uninitialized WindowState.
        /// </summary>
        Products,
        Tender,
        Function,
        Description,
        Keyboard,
        LocatorNum,
        GrillMenu,
        ManagerApprove,
        Error,
        Confirm,
        GetCashierNumber,
        PaymentWait,
        PaymentWaitCancel,
        WriteOffWait,
        StornoEnterOrderNum,
        StornoOrderSelection,
        BlockedCheckout,
        UnBlockedCheckout,
        WriteOffSelectType,
        WriteOffCancel,
        WriteOffFinishYesNo,
        Report,
        QRCode,
        OfferInfo,
        EmployeeTabNumber,
        SelectAlwaysOnTop,
        StornoSearchChoice,
        StornoSelectDate,
        StornoSelectPointOfSale,
        StornoSelectOrderMinSum,
        StornoSelectOrderMaxSum,
        StornoWriteoffModeSelection,
        DriveThru,
        MobileOrder,
        CancelledMobileOrder,
        SearchMobileOrder,
        ErrorAutoTransferChoice,
        StornoProductSelectWriteoff,
        StornoProductSelectPayment,
        StornoProductsCancel,
        DeliveryOrderNumber,
        /// <summary>
        /// The PrintCheque search members mirror the Storno ones (date, point of sale, minimum and
        /// maximum sum), but they are separate values.
        /// </summary>
        PrintChequeSearchChoice,
        PrintChequeSelectDate,
        PrintChequeSelectOrderNum,
        PrintChequeOrderSelection,
        PrintChequeYesNoOrderNum,
        PrintChequeSelectPointOfSale,
        PrintChequeSelectOrderMinSum,
        PrintChequeSelectOrderMaxSum,
        ProductInfo,
        WaitForUpdate,
        WaitForExternalProcess,
        Preloader,
        Progress,
        ChooseInfoPromo,
        ChooseCancelPromo,
        LoadStateUI,
        BumpSelectTerminal,
        Message,
        DTRunnerCommandChoice,
        BumpShowLoadStatus,
        ChooseCombo,
        ChooseMainDisplay,
        EmployeeLimitsYesNo,
        ChooseOrderOrigin,
        ChooseNonFiscalPayment,
        NonFiscalPaymentModeCancellation,
        NonFiscalPaymentConfirmation,
        MultipleKitchenMonitorConfiguration,
        KitchenTurnOffConfirmation,
        /// <summary>
        /// Adding new members at the end, as with those below, leaves the numbers of existing
        /// members unchanged.
        /// </summary>
        ExpiredKitchenOrders,
        /// <summary>Подтверждение возврата выбранного заказа.</summary>
        StornoConfirm,
        /// <summary>Режим подарочных карт.</summary>
        GiftCardMode,
        /// <summary>Нет связи со временем (сервером).</summary>
        TimeDisconnected,
        /// <summary>Режим маркировки табака.</summary>
        TobaccoMarkingMode,
    }
}
