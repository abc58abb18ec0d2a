/*
 * Turns each incoming inter-component message into state on the business logic controller
 * component. Every class creates its data object in the constructor. CalculateCondition decides
 * whether the message is taken, and for every type except the ticker it asks the component. Read
 * copies payload fields into component properties, and Work calls the component's matching action.
 * Read only overwrites properties, so values stay on the component until another message replaces
 * them; ActionGuid, for one, is written by call results, plugin data and user actions alike.
 */
using ComponentBase;
using BusinessLogicComponent;
using InterComponentContracts.Datas;

namespace BusinessLogicComponent.Messages
{
    // Получение результата вызова
    internal class InputCallResultMessage : InputMessage
    {
        /// <summary>
        /// Data is set here to the payload type that Read casts it back to. Every hook also casts
        /// Component, so any component that is not a BusinessLogicControllerComponent makes those
        /// casts throw InvalidCastException.
        /// </summary>
        public InputCallResultMessage(ComponentBase.Component component)
            : base(component)
        {
            Data = new CallResultData();
        }
        public override bool CalculateCondition()
        {
            return ((BusinessLogicControllerComponent)Component).InputCallResultCondition();
        }
        /// <summary>
        /// Writes the same two component properties as InputPluginDataMessage.Read, so after both
        /// messages the component holds whichever was read last.
        /// </summary>
        public override void Read()
        {
            ((BusinessLogicControllerComponent)Component).CallResult = ((CallResultData)Data).callResult;
            ((BusinessLogicControllerComponent)Component).ActionGuid = ((CallResultData)Data).actionGuid;
        }
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).InputCallResultAction();
        }
    }

    // Получение сообщения таймера комбо
    internal class InputComboTimerMessage : InputMessage
    {
        public InputComboTimerMessage(ComponentBase.Component component)
            : base(component)
        {
            Data = new ComboTimerData();
        }
        public override bool CalculateCondition()
        {
            return ((BusinessLogicControllerComponent)Component).InputComboTimerCondition();
        }
        /// <summary>
        /// Empty, so nothing from ComboTimerData reaches the component; the arrival alone triggers
        /// InputComboTimerAction.
        /// </summary>
        public override void Read()
        {
        }
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).InputComboTimerAction();
        }
    }

    // Получение уведомления для контроллера
    internal class InputControllerNotificationMessage : InputMessage
    {
        public InputControllerNotificationMessage(ComponentBase.Component component)
            : base(component)
        {
            Data = new ControllerNotificationData();
        }
        public override bool CalculateCondition()
        {
            return ((BusinessLogicControllerComponent)Component).InputControllerNotificationCondition();
        }
        /// <summary>
        /// Type, content and order data are copied together, so after Read all three properties
        /// come from one notification.
        /// </summary>
        public override void Read()
        {
            ((BusinessLogicControllerComponent)Component).NotificationType = ((ControllerNotificationData)Data).NotificationType;
            ((BusinessLogicControllerComponent)Component).NotificationContent = ((ControllerNotificationData)Data).NotificationContent;
            ((BusinessLogicControllerComponent)Component).NotificationOrderData = ((ControllerNotificationData)Data).NotificationOrderData;
        }
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).InputControllerNotificationAction();
        }
    }

    // Получение действия пользователя
    internal class InputControllerUserActionMessage : InputMessage
    {
        public InputControllerUserActionMessage(ComponentBase.Component component)
            : base(component)
        {
            Data = new ControllerUserActionData();
        }
        public override bool CalculateCondition()
        {
            return ((BusinessLogicControllerComponent)Component).InputControllerUserActionCondition();
        }
        /// <summary>
        /// Copies all eleven user action fields on every read, so each overwrites the component's
        /// value with whatever the payload holds, defaults included. ActionGuid, ChooseNames,
        /// ManagerId, ManagerCode, PinCodeMsg, HideInputString, StornoOrderNum, PrintChequeOrderNum
        /// and WriteOffPaymentTypeSelected are later echoed to the view by
        /// OutputViewUpdateMessage.Write.
        /// </summary>
        public override void Read()
        {
            ((BusinessLogicControllerComponent)Component).ControllerUserAction = ((ControllerUserActionData)Data).controllerUserAction;
            ((BusinessLogicControllerComponent)Component).ActionGuid = ((ControllerUserActionData)Data).actionGuid;
            ((BusinessLogicControllerComponent)Component).ChooseNames = ((ControllerUserActionData)Data).chooseNames;
            ((BusinessLogicControllerComponent)Component).ManagerId = ((ControllerUserActionData)Data).managerId;
            ((BusinessLogicControllerComponent)Component).ManagerCode = ((ControllerUserActionData)Data).managerCode;
            ((BusinessLogicControllerComponent)Component).PinCodeMsg = ((ControllerUserActionData)Data).pinCodeMsg;
            ((BusinessLogicControllerComponent)Component).HideInputString = ((ControllerUserActionData)Data).hideInputString;
            ((BusinessLogicControllerComponent)Component).LocatorNum = ((ControllerUserActionData)Data).locatorNum;
            ((BusinessLogicControllerComponent)Component).StornoOrderNum = ((ControllerUserActionData)Data).stornoOrderNum;
            ((BusinessLogicControllerComponent)Component).PrintChequeOrderNum = ((ControllerUserActionData)Data).printChequeOrderNum;
            ((BusinessLogicControllerComponent)Component).WriteOffPaymentTypeSelected = ((ControllerUserActionData)Data).WriteOffPaymentTypeSelected;
        }
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).InputControllerUserActionAction();
        }
    }

    // Получение сообщения от плагина
    internal class InputPluginDataMessage : InputMessage
    {
        public InputPluginDataMessage(ComponentBase.Component component)
            : base(component)
        {
            Data = new PluginData();
        }
        public override bool CalculateCondition()
        {
            return ((BusinessLogicControllerComponent)Component).InputPluginDataCondition();
        }
        /// <summary>
        /// Plugin replies land in the same CallResult and ActionGuid properties as model call
        /// results; the two are told apart by which action Work calls.
        /// </summary>
        public override void Read()
        {
            ((BusinessLogicControllerComponent)Component).CallResult = ((PluginData)Data).callResult;
            ((BusinessLogicControllerComponent)Component).ActionGuid = ((PluginData)Data).actionGuid;
        }
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).InputPluginDataAction();
        }
    }

    // Получение сообщения о таймере
    internal class InputTickerMessage : InputMessage
    {
        public InputTickerMessage(ComponentBase.Component component)
            : base(component)
        {
            Data = new TickerData();
        }
        /// <summary>
        /// Always true, so component state never holds a tick back; with Read empty, each tick just
        /// calls InputTickerAction.
        /// </summary>
        public override bool CalculateCondition()
        {
            return true;
        }
        public override void Read()
        {
        }
        public override void Work()
        {
            ((BusinessLogicControllerComponent)Component).InputTickerAction();
        }
    }
}
