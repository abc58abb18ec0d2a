/*
 * Defines four messages that connect a ViewComponent to its data exchange. Two are input messages:
 * Read copies an incoming data object into the component. Two are output messages: Write copies
 * component state into an outgoing data object. In every class, CalculateCondition and Work hand
 * off to the matching Condition and Action methods on the component. The component passed in must
 * be a ViewComponent, and Data must keep the type set in the constructor, or the casts throw
 * InvalidCastException.
 */
using System.Collections.Generic;
using ViewComponent.View;
using ComponentBase;
using InterComponentContracts.Datas;
using InterComponentContracts.Dto;
using InterComponentContracts.Models;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace ViewComponent.Messages
{
    /// <summary>
    /// Carries a serialized user input string from InputData into the component's SerializedInput.
    /// </summary>
    internal class InputInputMessage : InputMessage
    {
        public InputInputMessage(Component component)
            : base(component)
        {
            // Read casts Data to InputData, so Data has to be assigned here before any Read.
            Data = new InputData();
        }


        /// <summary>
        /// Whether this input is taken is decided by the component's InputUserActionCondition, not
        /// by the message.
        /// </summary>
        public override bool CalculateCondition()
        {
            return ((ViewComponent)Component).InputUserActionCondition();
        }

        public override void Read()
        {
            ((ViewComponent)Component).SerializedInput = ((InputData)Data).serializedInput;
        }

        public override void Work()
        {
            ((ViewComponent)Component).InputUserActionAction();
        }
    }
    /// <summary>
    /// Carries a full ViewData snapshot into the component, replacing the screen, order, stop-list,
    /// storno and print-cheque state that the view renders from.
    /// </summary>
    internal class InputViewUpdateMessage : InputMessage
    {
        public InputViewUpdateMessage(Component component)
            : base(component)
        {
            Data = new ViewData();
        }

        public override bool CalculateCondition()
        {
            return ((ViewComponent)Component).ViewUpdateCondition();
        }

        /// <summary>
        /// Assigns each ViewData field onto the component; several targets have different names
        /// from their sources, and some sources are XML strings that get deserialized.
        /// </summary>
        public override void Read()
        {
            var data = (ViewData)Data;
            var view = (ViewComponent)Component;
            view.SerializedTerminalData = data.SerializedTerminalData;

            // The source is the combos-aware product list, stored under the shorter name
            // SerializedListOfProducts.
            view.SerializedListOfProducts = data.SerializedListOfProductsWithCombosData;
            view.ReceiptLines = data.ReceiptLines;
            view.OrderState = data.OrderState;
            view.OrderNumber = data.OrderNumber;
            view.ReceiptSelected = data.ReceiptSelected;
            view.WindowState = data.WindowState;
            view.IsPosTopmost = data.IsPosTopmost;
            view.ErrorMsg = data.ErrorMsg;
            view.ActionGuid = data.ActionGuid;
            view.ManagerId = data.ManagerId;
            view.ManagerCode = data.ManagerCode;
            view.PinCodeMsg = data.PinCodeMsg;
            view.HideInputString = data.HideInputString;
            view.ConfirmMsg = data.ConfirmMsg;
            view.CashierBadgeId = data.CashierBadgeId;
            view.OrderTotal = data.OrderTotal;
            view.Multiplier = data.Multiplier;
            view.Paid = data.Paid;
            // ViewData.Screen goes into ScreenName.
            view.ScreenName = data.Screen;
            view.ScreenWaiting = data.ScreenWaiting;
            view.DefaultScreen = data.DefaultScreen;
            view.AdditionalScreen = data.AdditionalScreen;
            view.ChooseNames = data.ChooseNames;
            view.ChooseItemStr = data.ChooseItemStr;
            view.ChooseComboData = data.ChooseComboData;

            // The existing collection is emptied and refilled rather than replaced, so the
            // component keeps the same list object and no modifiers from an earlier update
            // survive.
            view.ModificatorsDto.Clear();
            foreach (var m in data.ModificatorsDto)
            {
                view.ModificatorsDto.Add(m);
            }

            // Same clear-and-refill pattern; the source is named PromoDto and the target
            // PromosDto.
            view.PromosDto.Clear();
            foreach (var p in data.PromoDto)
            {
                view.PromosDto.Add(p);
            }

            view.StopListLines = data.StopListLines;
            view.AllowedStopListCombosList = data.AllowedStopListCombosList;
            view.AllowedStornoCombosList = data.AllowedStornoCombosList;
            // A new dictionary is created on each update and filled key by key, so the component
            // does not share the dictionary object held by ViewData.
            view.AllowedPriceCategoriesCombosLists = new Dictionary<PriceCategory, string>();
            foreach (var kvp in data.AllowedPriceCategoriesCombosLists)
            {
                view.AllowedPriceCategoriesCombosLists[kvp.Key] = kvp.Value;
            }

            view.AdditionalStopProductsList = data.AdditionalStopProductsList;
            view.DisplayedStopListItemsSerialized = data.DisplayedStopListItemsSerialized;
            view.AllProductLines = data.AllProductLines;
            view.StopListLastUpdate = data.StopListLastUpdate;
            view.PastOrders = data.PastOrders;
            view.SelectedStopListItemsId = data.SelectedStopListItemsId;
            view.WriteOffPaymentTypes = data.WriteOffPaymentTypes;
            view.WriteOffPaymentTypeSelected = data.WriteOffPaymentTypeSelected;
            // ViewData.IsWriteOffMode maps to IsPosInWriteOffMode.
            view.IsPosInWriteOffMode = data.IsWriteOffMode;
            view.IsStornoProductMode = data.IsStornoProductMode;
            view.IsNonFiscalPaymentMode = data.IsNonFiscalPaymentMode;
            view.BumpLoadStatusSerialized = data.BumpLoadStatusSerialized;
            view.ReportText = data.ReportText;
            view.EmployeeTabNumberData = data.EmployeeTabNumberData;
            // The drive-thru screen and, below, the mobile screen arrive as XML strings and are
            // turned into objects with XmlSerializerHelper.
            view.DriveThruScreen = XmlSerializerHelper.Deserialize<DriveThruScreen>(data.DriveThruScreen);
            view.Photo = data.Photo;
            view.MultiOrder = data.MultiOrder;
            view.MobileScreenData = XmlSerializerHelper.Deserialize<MobileScreenData>(data.MobileScreen);
            view.CashWorkingMode = data.CashWorkingMode;
            view.DeliveryInfo = data.DeliveryInfo;
            view.Phone = data.Phone;
            view.Email = data.Email;
            view.NeedReloadConfigurationData = data.NeedReloadConfigurationData;
            view.AuthState = data.AuthState;
            view.AuthField = data.AuthField;
            view.IsDtRunnerButtonBlocked = data.IsDtRunnerButtonBlocked;
            view.OrderCreationTime = data.OrderCreationTime;
            view.PaymentBeginningTime = data.PaymentBeginningTime;
            view.ProductInfoText = data.ProductInfoText;
            view.ProductInfoImage = data.ProductInfoImage;
            // Storno orders and bump terminals are deserialized without a check, unlike the active
            // bump terminal below.
            view.Storno.Orders = XmlSerializerHelper.Deserialize<PastOrderDto[]>(data.StornoOrders);
            view.Storno.BumpTerminals = XmlSerializerHelper.Deserialize<BumpTerminalDto[]>(data.BumpTerminalsSerialized);
            // A null, empty or whitespace-only string sets ActiveBumpTerminal to null without
            // calling the deserializer.
            view.Storno.ActiveBumpTerminal = string.IsNullOrWhiteSpace(data.ActiveBumpTerminalSerialized)
                ? null
                : XmlSerializerHelper.Deserialize<BumpTerminalDto>(data.ActiveBumpTerminalSerialized);
            view.Storno.PointsOfSale = data.PointsOfSale;
            // This storno order number is later sent back out by
            // OutputControllerUserActionMessage.Write as stornoOrderNum.
            view.Storno.OrderNum = data.StornoOrderNum;
            // Print-cheque orders come as an XML array of PastOrderDto, the same form as the
            // storno orders.
            view.PrintCheque.Orders = XmlSerializerHelper.Deserialize<PastOrderDto[]>(data.PrintChequeOrders);
            view.PrintCheque.OrderNum = data.PrintChequeOrderNum;
            view.LoyaltyPointsStatus = data.LoyaltyPointsStatus;
            view.WindowTenderTitle = data.WindowTenderTitle;
            view.ChooseNonFiscalPaymentData = data.ChooseNonFiscalPaymentData;
            view.KitchenMonitorSelectionData = data.KitchenMonitorSelectionData;
            view.ShowCode = data.ShowCode;
            view.ExpiredKitchenOrders = data.ExpiredKitchenOrders;
        }

        public override void Work()
        {
            ((ViewComponent)Component).ViewUpdateAction();
        }
    }

    /// <summary>
    /// Sends the component's SerializedAction out through an ActionToBuffer data object.
    /// </summary>
    internal class OutputActionToBufferMessage : OutputMessage
    {
        public OutputActionToBufferMessage(Component component)
            : base(component)
        {
            Data = new ActionToBuffer();
        }

        public override bool CalculateCondition()
        {
            return ((ViewComponent)Component).OutputActionCondition();
        }

        /// <summary>
        /// Only the serialized action string is copied; the component decides in
        /// OutputActionCondition whether the message goes out.
        /// </summary>
        public override void Write()
        {
            ((ActionToBuffer)Data).serializedAction = ((ViewComponent)Component).SerializedAction;
        }

        public override void Work()
        {
            ((ViewComponent)Component).OutputActionAction();
        }
    }

    /// <summary>
    /// Sends a controller user action out together with the context the controller needs to handle
    /// it.
    /// </summary>
    internal class OutputControllerUserActionMessage : OutputMessage
    {
        public OutputControllerUserActionMessage(Component component)
            : base(component)
        {
            Data = new ControllerUserActionData();
        }

        public override bool CalculateCondition()
        {
            return ((ViewComponent)Component).OutputControllerUserActionCondition();
        }

        /// <summary>
        /// Copies the action plus its context: GUID, chosen names, manager credentials, PIN prompt
        /// state, locator number, and the storno and print-cheque order numbers.
        /// </summary>
        public override void Write()
        {
            var data = (ControllerUserActionData)Data;
            var view = (ViewComponent)Component;
            data.controllerUserAction = view.ControllerUserAction;
            data.actionGuid = view.ActionGuid;
            data.chooseNames = view.ChooseNames;
            data.managerId = view.ManagerId;
            data.managerCode = view.ManagerCode;
            data.pinCodeMsg = view.PinCodeMsg;
            data.hideInputString = view.HideInputString;
            data.locatorNum = view.LocatorNum;
            // The storno and print-cheque order numbers are read from the nested Storno and
            // PrintCheque objects that InputViewUpdateMessage.Read fills.
            data.stornoOrderNum = view.Storno.OrderNum;
            data.printChequeOrderNum = view.PrintCheque.OrderNum;
            // The selected write-off payment type goes back out, just as it came in through the
            // view update.
            data.WriteOffPaymentTypeSelected = view.WriteOffPaymentTypeSelected;
        }

        public override void Work()
        {
            ((ViewComponent)Component).OutputControllerUserActionAction();
        }
    }
}
