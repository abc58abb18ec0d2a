/*
 * Builds the messages the business logic controller sends out: a model call, two start signals and
 * the view update. Each class mirrors the input side in reverse. CalculateCondition asks the
 * component whether to send, Write copies component state into the data object created in the
 * constructor, and Work calls the component's matching action. The model call carries the current
 * Function and ActionGuid, and the two start messages carry nothing. The view update copies a full
 * snapshot of order, screen, stop list, terminal and mode state, serializing several objects to
 * XML strings on the way.
 */
using ComponentBase;
using BusinessLogicComponent;
using InterComponentContracts.Datas;

namespace BusinessLogicComponent.Messages
{
    // Вызов модели
    internal class OutputCallModelMessage : OutputMessage
    {
        /// <summary>
        /// Every hook casts Component to BusinessLogicControllerComponent. Write also relies on
        /// Data still being the CallModelData set here.
        /// </summary>
        public OutputCallModelMessage(ComponentBase.Component component)
            : base(component)
        {
            Data = new CallModelData();
        }
        /// <summary>
        /// Whether the model call goes out is decided by the component's OutputCallModelCondition,
        /// not by the message itself.
        /// </summary>
        public override bool CalculateCondition()
        {
            return ((BusinessLogicControllerComponent)Component).OutputCallModelCondition();
        }
        /// <summary>
        /// Pairs the function with the current ActionGuid, the same property that input messages
        /// overwrite, so the id sent is whatever was read or set last before this write.
        /// </summary>
        public override void Write()
        {
            ((CallModelData)Data).function = ((BusinessLogicControllerComponent)Component).Function;
            ((CallModelData)Data).actionGuid = ((BusinessLogicControllerComponent)Component).ActionGuid;
        }
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).OutputCallModelAction();
        }
    }

    // Инициализация ресурсов модели
    internal class OutputStartInitModelMessage : OutputMessage
    {
        public OutputStartInitModelMessage(ComponentBase.Component component)
            : base(component)
        {
            Data = new StartInitModelData();
        }
        public override bool CalculateCondition()
        {
            return ((BusinessLogicControllerComponent)Component).OutputStartInitModelCondition();
        }
        /// <summary>
        /// No payload: the message itself is the signal, and Work only calls
        /// OutputStartInitModelAction.
        /// </summary>
        public override void Write()
        {
        }
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).OutputStartInitModelAction();
        }
    }

    // Запуск приёма входных событий
    internal class OutputStartInputReceiverMessage : OutputMessage
    {
        public OutputStartInputReceiverMessage(ComponentBase.Component component)
            : base(component)
        {
            Data = new StartInputReceiverData();
        }
        public override bool CalculateCondition()
        {
            return ((BusinessLogicControllerComponent)Component).OutputStartInputReceiverCondition();
        }
        /// <summary>
        /// Empty like the init message's Write; nothing from the component is copied into
        /// StartInputReceiverData.
        /// </summary>
        public override void Write()
        {
        }
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).OutputStartInputReceiverAction();
        }
    }

    // Сообщение о том, что нужно обновить view
    internal class OutputViewUpdateMessage : OutputMessage
    {
        public OutputViewUpdateMessage(ComponentBase.Component component)
            : base(component)
        {
            // This ViewData is created once and Write never replaces it, so a field that a given
            // write leaves unassigned keeps the value an earlier write put there.
            Data = new ViewData();
        }
        /// <summary>
        /// Sending is gated only by the component's ViewUpdateCondition; Write then rebuilds the
        /// snapshot each time it runs.
        /// </summary>
        public override bool CalculateCondition()
        {
            return ((BusinessLogicControllerComponent)Component).ViewUpdateCondition();
        }
        /// <summary>
        /// Reads through component services without null checks, so StopListService,
        /// ProductsAndCombos, DtRunnerButtonState, WorkingTimestampService, MultipleKitchenService
        /// and MobileOrdersService must all be set before a view update is written.
        /// PaymentBeginningTime is null until MarkPaymentBeginningTime runs and again after
        /// ResetPaymentBeginningTime or ResetAll, and the view receives that null as is. FindPhoto
        /// is called on every write. EmployeeTabNumberData goes through ?., so a null value reaches
        /// the view as null without calling Clone.
        /// </summary>
        public override void Write()
        {
            // With no current order, only ReceiptLines (set to an empty string) and DeliveryInfo
            // (set to null) are touched. Order number, totals, paid, change, state, email, phone,
            // loyalty status and the tender window title keep their earlier values.
            // TenderWindowTitle comes from the component but is copied only when an order exists.
            if (((BusinessLogicControllerComponent)Component).OrderNew != null)
            {
                ((ViewData)Data).ReceiptLines = ((BusinessLogicControllerComponent)Component).OrderNew.GetReceiptLines();
                ((ViewData)Data).OrderNumber = ((BusinessLogicControllerComponent)Component).OrderNew.OrderNumber();
                ((ViewData)Data).ReceiptSelected = ((BusinessLogicControllerComponent)Component).OrderNew.GetSelectedLine();
                ((ViewData)Data).OrderTotal = ((BusinessLogicControllerComponent)Component).OrderNew.ReceiptTotal;
                ((ViewData)Data).Paid = ((BusinessLogicControllerComponent)Component).OrderNew.CashPaid;
                ((ViewData)Data).Change = ((BusinessLogicControllerComponent)Component).OrderNew.Change;
                ((ViewData)Data).OrderState = ((BusinessLogicControllerComponent)Component).OrderNew.State;
                ((ViewData)Data).DeliveryInfo = ((BusinessLogicControllerComponent)Component).OrderNew.DeliveryInfo;
                ((ViewData)Data).Email = ((BusinessLogicControllerComponent)Component).OrderNew.Email;
                ((ViewData)Data).Phone = ((BusinessLogicControllerComponent)Component).OrderNew.Phone;
                ((ViewData)Data).LoyaltyPointsStatus = ((BusinessLogicControllerComponent)Component).OrderNew.LoyaltyPointsStatus;
                ((ViewData)Data).WindowTenderTitle = ((BusinessLogicControllerComponent)Component).TenderWindowTitle;
            }
            else
            {
                ((ViewData)Data).ReceiptLines = string.Empty;
                ((ViewData)Data).DeliveryInfo = null;
            }
            ((ViewData)Data).WindowState = ((BusinessLogicControllerComponent)Component).WindowState;
            ((ViewData)Data).IsPosTopmost = ((BusinessLogicControllerComponent)Component).IsPosTopmost;
            ((ViewData)Data).ErrorMsg = ((BusinessLogicControllerComponent)Component).ErrorMsg;
            ((ViewData)Data).ActionGuid = ((BusinessLogicControllerComponent)Component).ActionGuid;
            ((ViewData)Data).ManagerId = ((BusinessLogicControllerComponent)Component).ManagerId;
            ((ViewData)Data).ManagerCode = ((BusinessLogicControllerComponent)Component).ManagerCode;
            ((ViewData)Data).PinCodeMsg = ((BusinessLogicControllerComponent)Component).PinCodeMsg;
            ((ViewData)Data).HideInputString = ((BusinessLogicControllerComponent)Component).HideInputString;
            ((ViewData)Data).ConfirmMsg = ((BusinessLogicControllerComponent)Component).ConfirmMsg;
            ((ViewData)Data).CashierBadgeId = ((BusinessLogicControllerComponent)Component).CashierBadgeId;
            ((ViewData)Data).Screen = ((BusinessLogicControllerComponent)Component).Screen;
            ((ViewData)Data).ScreenWaiting = ((BusinessLogicControllerComponent)Component).ScreenWaiting;
            ((ViewData)Data).DefaultScreen = ((BusinessLogicControllerComponent)Component).DefaultScreen;
            ((ViewData)Data).AdditionalScreen = ((BusinessLogicControllerComponent)Component).AdditionalScreen;
            ((ViewData)Data).ChooseNames = ((BusinessLogicControllerComponent)Component).ChooseNames;
            ((ViewData)Data).ChooseItemStr = ((BusinessLogicControllerComponent)Component).ChooseItemStr;
            ((ViewData)Data).ChooseComboData = ((BusinessLogicControllerComponent)Component).ChooseComboData;
            ((ViewData)Data).ModificatorsDto.Clear();
            // Clearing and refilling keeps ViewData's own collection instance and leaves it
            // holding exactly the component's current items; an empty source leaves it empty
            // rather than null.
            foreach (var item in ((BusinessLogicControllerComponent)Component).ModificatorsDto)
            {
                ((ViewData)Data).ModificatorsDto.Add(item);
            }
            ((ViewData)Data).PromoDto.Clear();
            // The same clear-and-refill as for the modifiers, applied to the promo items.
            foreach (var item in ((BusinessLogicControllerComponent)Component).PromoDto)
            {
                ((ViewData)Data).PromoDto.Add(item);
            }
            ((ViewData)Data).SerializedTerminalData = ((BusinessLogicControllerComponent)Component).SerializedTerminalData;
            ((ViewData)Data).StopListLines = ((BusinessLogicControllerComponent)Component).StopListService.BlockedProductsLineSerialized;
            ((ViewData)Data).AllowedStopListCombosList = ((BusinessLogicControllerComponent)Component).AllowedStopListCombosList;
            ((ViewData)Data).AllowedStornoCombosList = ((BusinessLogicControllerComponent)Component).AllowedStornoCombosList;
            ((ViewData)Data).AllowedPriceCategoriesCombosLists = new System.Collections.Generic.Dictionary<Brarovo.Front.Api.TordeNo.Common.Enums.PriceCategory, string>();
            // A fresh dictionary is built on every write and filled key by key, so the view's map
            // never is the component's instance; an empty source gives an empty map, not null.
            foreach (var item in ((BusinessLogicControllerComponent)Component).AllowedPriceCategoriesCombosLists)
            {
                ((ViewData)Data).AllowedPriceCategoriesCombosLists[item.Key] = item.Value;
            }
            ((ViewData)Data).AdditionalStopProductsList = ((BusinessLogicControllerComponent)Component).AdditionalStopProductsList;
            // The view gets only the ids of the selected stop list items: each entry's Key is
            // collected and its value is dropped. A selection with entries keyed A and B yields a
            // list holding A and B; no selection yields an empty list, not null.
            System.Collections.Generic.List<string> additionalStopListItems = new System.Collections.Generic.List<string>();
            foreach (var additionalStopListItem in ((BusinessLogicControllerComponent)Component).StopListService.SelectedStopListItems)
            {
                additionalStopListItems.Add(additionalStopListItem.Key);
            }
            ((ViewData)Data).SelectedStopListItemsId = additionalStopListItems;
            ((ViewData)Data).DisplayedStopListItemsSerialized = ((BusinessLogicControllerComponent)Component).StopListService.DisplayedStopListItemsSerialized;
            ((ViewData)Data).AllProductLines = ((BusinessLogicControllerComponent)Component).StopListService.AllProductLinesSerialized;
            ((ViewData)Data).StopListLastUpdate = ((BusinessLogicControllerComponent)Component).StopListService.StopListLastUpdateTime;
            ((ViewData)Data).PastOrders = ((BusinessLogicControllerComponent)Component).PastOrders;
            ((ViewData)Data).StopListFilterTypes = ((BusinessLogicControllerComponent)Component).StopListService.SelectedStopListFilterType;
            ((ViewData)Data).SerializedTerminalData = ((BusinessLogicControllerComponent)Component).SerializedTerminalData;
            ((ViewData)Data).SerializedListOfProductsWithCombosData = ((BusinessLogicControllerComponent)Component).ProductsAndCombos.SerializedListOfProducts;
            ((ViewData)Data).WriteOffPaymentTypes = ((BusinessLogicControllerComponent)Component).WriteOffPaymentTypes;
            ((ViewData)Data).WriteOffPaymentTypeSelected = ((BusinessLogicControllerComponent)Component).WriteOffPaymentTypeSelected;
            ((ViewData)Data).IsWriteOffMode = ((BusinessLogicControllerComponent)Component).IsWriteOffMode;
            ((ViewData)Data).StornoOrders = ((BusinessLogicControllerComponent)Component).StornoOrders;
            ((ViewData)Data).BumpTerminalsSerialized = Brarovo.Front.Api.TordeNo.Common.Helpers.XmlSerializerHelper.Serialize(((BusinessLogicControllerComponent)Component).BumpTerminals);
            ((ViewData)Data).BumpLoadStatusSerialized = ((BusinessLogicControllerComponent)Component).BumpLoadStatusSerialized;
            ((ViewData)Data).ActiveBumpTerminalSerialized = ((BusinessLogicControllerComponent)Component).ActiveBumpTerminal == null ? string.Empty : Brarovo.Front.Api.TordeNo.Common.Helpers.XmlSerializerHelper.Serialize(((BusinessLogicControllerComponent)Component).ActiveBumpTerminal);
            ((ViewData)Data).PrintChequeOrders = ((BusinessLogicControllerComponent)Component).PrintChequeOrders;
            ((ViewData)Data).PointsOfSale = ((BusinessLogicControllerComponent)Component).PointsOfSale;
            ((ViewData)Data).ReportText = ((BusinessLogicControllerComponent)Component).ReportText;
            ((ViewData)Data).IsStornoProductMode = ((BusinessLogicControllerComponent)Component).IsRefundByProductMode;
            ((ViewData)Data).IsNonFiscalPaymentMode = ((BusinessLogicControllerComponent)Component).IsNonFiscalPaymentMode;
            ((ViewData)Data).EmployeeTabNumberData = ((BusinessLogicControllerComponent)Component).EmployeeTabNumberData?.Clone();
            ((ViewData)Data).DriveThruScreen = Brarovo.Front.Api.TordeNo.Common.Helpers.XmlSerializerHelper.Serialize(((BusinessLogicControllerComponent)Component).DriveThruScreen);
            ((ViewData)Data).Photo = ((BusinessLogicControllerComponent)Component).FindPhoto();
            ((ViewData)Data).MultiOrder = ((BusinessLogicControllerComponent)Component).MultiOrder;
            ((ViewData)Data).CashWorkingMode = ((BusinessLogicControllerComponent)Component).CashWorkingMode;
            ((ViewData)Data).NeedReloadConfigurationData = ((BusinessLogicControllerComponent)Component).NeedReloadConfigurationData;
            ((ViewData)Data).AuthState = ((BusinessLogicControllerComponent)Component).AuthState;
            ((ViewData)Data).AuthField = ((BusinessLogicControllerComponent)Component).AuthField;
            ((ViewData)Data).StornoOrderNum = ((BusinessLogicControllerComponent)Component).StornoOrderNum;
            ((ViewData)Data).PrintChequeOrderNum = ((BusinessLogicControllerComponent)Component).PrintChequeOrderNum;
            ((ViewData)Data).IsDtRunnerButtonBlocked = ((BusinessLogicControllerComponent)Component).DtRunnerButtonState.IsButtonBlocked;
            ((ViewData)Data).OrderCreationTime = ((BusinessLogicControllerComponent)Component).WorkingTimestampService.OrderCreationTime;
            ((ViewData)Data).PaymentBeginningTime = ((BusinessLogicControllerComponent)Component).WorkingTimestampService.PaymentBeginningTime;

            ((ViewData)Data).ProductInfoText = ((BusinessLogicControllerComponent)Component).ProductInfoText;
            ((ViewData)Data).ProductInfoImage = ((BusinessLogicControllerComponent)Component).ProductInfoImage;
            ((ViewData)Data).Multiplier = ((BusinessLogicControllerComponent)Component).Multiplier;
            ((ViewData)Data).ChooseNonFiscalPaymentData = ((BusinessLogicControllerComponent)Component).ChooseNonFiscalPaymentData;
            // A null kitchen selection becomes an empty string instead of being serialized, and
            // the trailing ?? also maps a null result from Serialize to an empty string, so this
            // field is never null. ActiveBumpTerminalSerialized above likewise maps null to an
            // empty string.
            var kitchenMonitorSelectionData = ((BusinessLogicControllerComponent)Component).MultipleKitchenService.KitchenMonitorSelectionData;
            ((ViewData)Data).KitchenMonitorSelectionData = (kitchenMonitorSelectionData == null ? null : Brarovo.Front.Api.TordeNo.Common.Helpers.XmlSerializerHelper.Serialize(kitchenMonitorSelectionData)) ?? string.Empty;
            ((ViewData)Data).ShowCode = ((BusinessLogicControllerComponent)Component).ShowCode;
            ((ViewData)Data).MobileScreen = Brarovo.Front.Api.TordeNo.Common.Helpers.XmlSerializerHelper.Serialize(((BusinessLogicControllerComponent)Component).MobileOrdersService.MobileScreenData);
            ((ViewData)Data).ExpiredKitchenOrders = ((BusinessLogicControllerComponent)Component).ExpiredKitchenOrders;
        }
        /// <summary>
        /// Work does not touch Data; it leaves Data as Write filled it and calls the component's
        /// ViewUpdateAction.
        /// </summary>
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).ViewUpdateAction();
        }
    }
}
