/*
 * Outgoing notification built from the MediatorComponent's MailContent and NotificationOrderData,
 * both of which InputNotificationMessage.Read sets. Write splits MailContent into NotificationType
 * and NotificationContent. CalculateCondition and Work call SendMailContentCondition and
 * SendMailContentAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class OutputMailContentMessage : OutputMessage
    {
        public OutputMailContentMessage(Component component)
            : base(component)
        {
	        Data = new NotificationData();
        }

        public override bool CalculateCondition()
        {
	        return ((MediatorComponent) Component).SendMailContentCondition();
        }

        public override void Write()
        {
	        var obj = Data as NotificationData;
            // MailContent is "<type> <payload>": the type and the payload go out apart.
            var mailContent = ((MediatorComponent) Component).MailContent;
            // Only the first space splits: "A B C" gives type "A" and content "B C". With no
            // space, IndexOf returns -1 and Substring(0, -1) throws ArgumentOutOfRangeException.
            var indexOfSeparator = mailContent.IndexOf(' ');
            obj.NotificationType = mailContent.Substring(0, indexOfSeparator);
            obj.NotificationContent = mailContent.Substring(indexOfSeparator + 1);
            obj.NotificationOrderData = ((MediatorComponent)Component).NotificationOrderData;
        }

        public override void Work()
        {
            ((MediatorComponent) Component).SendMailContentAction();
        }
    }
}
