/*
 * Input message that hands a health-check receiver payload to the UI controller. Read copies the
 * content and time from BaseData onto the component's received fields. CalculateCondition and Work
 * call the controller's matching condition and action. The component must be a
 * UIControllerComponent or each cast throws.
 */
using ComponentsLightning;

namespace ComponentsLightning.Data
{
    internal class InputHealthCheckReceiverNotificationMessage : InputMessage
    {
        public InputHealthCheckReceiverNotificationMessage(Component component)
            : base(component)
        {
            BaseData = new HealthCheckReceiverBaseData();
        }

        public override bool CalculateCondition()
        {
            return ((UIControllerComponent)component).InputHealthCheckReceiverContidion();
        }

        public override void Read()
        {
            ((UIControllerComponent)component).ReceivedHealthCheckData = ((HealthCheckReceiverBaseData)BaseData).Content;
            ((UIControllerComponent)component).ReceivedHealthCheckTime = ((HealthCheckReceiverBaseData)BaseData).ContentTime;
        }

        public override void Work()
        {
            ((UIControllerComponent)component).InputHealthCheckReceiverAction();
        }
    }
}
