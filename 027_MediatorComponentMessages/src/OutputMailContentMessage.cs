using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	/// <summary>
	/// Output message forwarding stored notification content and order data, both copied from the
	/// mediator when the message is written.
	/// </summary>
	internal class OutputMailContentMessage : OutputMessage
    {
        public OutputMailContentMessage(Component component)
            : base(component)
        {
	        Data = new PluginMailContent();
        }

        public override bool CalculateCondition()
        {
	        return ((MediatorComponent) Component).SendMailContentCondition();
        }

        public override void Write()
        {
	        // A wrong payload type yields null here and the next assignment would throw.
	        var obj = Data as PluginMailContent;
            obj.SerializedNotificationData = ((MediatorComponent) Component).MailContent;
            // Sent together with the serialized content, so both must come from the same
            // notification.
            obj.NotificationOrderData = ((MediatorComponent)Component).NotificationOrderData;
        }

        public override void Work()
        {
            ((MediatorComponent) Component).SendMailContentAction();
        }
    }
}
