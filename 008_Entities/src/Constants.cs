/*
 * String keys and names shared across the program: keys for values kept with orders or terminal
 * state, names of notification subscriptions, and nested groups of screen, function, button and
 * user-action identifiers. Every member is const, so its value is copied into each assembly that
 * uses it when that assembly is compiled. Changing a value therefore takes effect only after those
 * assemblies are rebuilt. Nothing here checks uniqueness, so two keys with the same text would
 * refer to the same stored value.
 */
namespace Entities
{
    public static class Constants
    {
        public const string CashNumberKey = "ORDER_CASH_NUMBER";

        public const string TotalTimeStampKey = "TotalTimeStamp";

        public const string TotalScreenFlagKey = "ORDER_TOTAL_SCREEN";

        public const string CafeSessionSummaryReport = "CAFE_SESSION_SUMMARY_REPORT";

        /// <summary>
        /// Screen identifiers are used exactly as written, so renaming one here must match the name
        /// the screen is registered under.
        /// </summary>
        public static class Screens
        {
            public const string ВыборСлужбыДоставки = "ВыборСлужбыДоставки";
            public const string ДостВводНомераЗаказа = "ДостВводНомераЗаказа";
            public const string ДостВыборТипаЗаказаДоставки = "ДостВыборТипаЗаказаДоставки";
        }

        /// <summary>
        /// Function names are compared as plain strings, so their text must stay the same as the
        /// member names they stand for.
        /// </summary>
        public static class FuncNames
        {
            public const string ChangeDeliveryOrderExternalNumber = "ChangeDeliveryOrderExternalNumber";
            public const string SetDeliveryOperator = "SetDeliveryOperator";
        }

        /// <summary>
        /// Holds only the prefix; the rest of each button identifier is not defined in this class.
        /// </summary>
        public static class Buttons
        {
            public const string ДостСлужбаПрефикс = "ДостСлужба";
        }

        public const string HidBoxId = "HidBox";

        public const string AutoOrderStatusKey = "AUTO_ORDER_STATUS";

        public const string PosStateKey = "POS_STATE";

        public const string SaveTimeKey = "SaveTime";

        public const string OpenForPaymentTime = "OpenForPaymentTime";
        public const string IsPaymentTerminal = "IsPaymentTerminal";

        public const string IsSkipCarKey = "IsSkipCarKey";

        public const string CallButtonClickTimeStampKey = "CallButtonClickTimeStamp";

        public const string CalvaraMsrSharedMemoryPrefix = "CalvaraMsr";
        public const string WriteOffReasonKey = "WriteOffReason";
        public const string CreaterTerminalIdKey = "CreaterTerminalId";

        public const string ReceiptPhoneKey = "ReceiptPhone";
        public const string ReceiptEmailKey = "ReceiptEmail";

        public const string ServiceUseOnlyPinCode = "SERVICE_PIN_CODE_PLACEHOLDER";
        public const string MobileOrderCallLockKey = "MobileOrderCallLock";
        public const string PaymentTimeKey = "PaymentTime";

        /// <summary>
        /// Subscription names are matched by their text, which can differ from the constant's name,
        /// as in the next rebalancing entry.
        /// </summary>
        public const string ConfigurationsChangedSubscriptionName = "ConfigurationChanged"; 
        
        /// <summary>
        /// The key's text is a full dotted name rather than a short word, so it must be copied
        /// exactly wherever it is read.
        /// </summary>
        public const string AdvDataKey = "Brarovo.Front.Api.AdvPlugin.AdvData";
        public const string RemovedItemsExternalDataKey = "RemovedItems";
        public const string RemovedCombosExternalDataKey = "RemovedCombos";

        public const string VirtualCashSumKey = "VirtualCashSum";

        public const string ReceiptDataKey = "ReceiptData";
        public const string ReceiptDataCreateTimeKey = "ReceiptDataCreateTimeKey";

        public const string NonFiscalReceiptPrintTimeKey = "NonFiscalReceiptPrintTime";
        public const string RebalancingCompleteNotificationSubscriptionName = "BatchTerminalStatusChangeNotification";

        public const string OrderLockKey = "OrderLockTime";

        public const string IsOrderForceClosedFlagKey = "IsOrderForceFinishedFlag";

        public const string ModifierNamePrefix = "_";

        public const string CancelledMobileOrderKey = "Brarovo.Front.Api.OrderClosingPlugin.CancelledLimit";

        /// <summary>
        /// User-action names are grouped apart from the storage keys above, but they are plain
        /// strings just like them.
        /// </summary>
        public static class UserActions
        {
            public const string ModificatorsScreenClosed = "ModificatorsScreenClosed";
            public const string DeliveryNumberEntered = "DeliveryNumberEntered";
        }
    }
}
