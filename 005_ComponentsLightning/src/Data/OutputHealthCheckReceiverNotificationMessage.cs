/*
 * Output message that fills a health-check receiver payload from its component. Write copies the
 * notification content and time into BaseData, which is the same payload type the matching input
 * message reads. CalculateCondition and Work call the component's notification condition and
 * action. The component must be a HealthCheckReceiverComponent.
 */
namespace ComponentsLightning.Data
{
    internal class OutputHealthCheckReceiverNotificationMessage : OutputMessage
    {
        public OutputHealthCheckReceiverNotificationMessage(Component component)
            : base(component)
        {
            BaseData = new HealthCheckReceiverBaseData();
        }

        public override bool CalculateCondition()
        {
            return ((HealthCheckReceiverComponent)component).OutputNotificationCondition();
        }

        public override void Write()
        {
            ((HealthCheckReceiverBaseData)BaseData).Content = ((HealthCheckReceiverComponent)component).NotificationContent;
            ((HealthCheckReceiverBaseData)BaseData).ContentTime = ((HealthCheckReceiverComponent)component).ContentTime;
        }

        public override void Work()
        {
            ((HealthCheckReceiverComponent)component).OutputNotificationAction();
        }
    }
}
