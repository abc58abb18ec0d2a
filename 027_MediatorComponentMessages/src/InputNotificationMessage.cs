/*
 * Receives a plugin notification. Read copies SerializedNotificationData into MailContent and
 * NotificationOrderData into NotificationOrderData, the two values OutputMailContentMessage.Write
 * turns into outgoing NotificationData.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class InputNotificationMessage : InputMessage
    {
        public InputNotificationMessage(Component component)
            : base(component)
        {
            Data = new PluginNotificationData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).InputNotificationCondition();
        }

        public override void Read()
        {
	        // OutputMailContentMessage.Write cuts MailContent at its first space, so the
	        // serialized text stored here needs one for that split to work.
	        var castedData = (PluginNotificationData) Data;
            ((MediatorComponent)Component).MailContent = castedData.SerializedNotificationData;
            ((MediatorComponent)Component).NotificationOrderData = castedData.NotificationOrderData;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).InputNotificationAction();
        }
    }
}
