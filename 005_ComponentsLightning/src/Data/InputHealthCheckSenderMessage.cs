/*
 * Input message that hands a health-check sender payload to the UI controller. Read copies the
 * sent command and its time onto the component. CalculateCondition and Work call its sender
 * condition and action. Every cast requires the component to be a UIControllerComponent.
 */
using ComponentsLightning;

namespace ComponentsLightning.Data
{
    internal class InputHealthCheckSenderMessage : InputMessage
    {
        public InputHealthCheckSenderMessage(Component component) : base(component)
        {
            BaseData = new HealthCheckSenderBaseData();
        }

        public override bool CalculateCondition()
        {
            return ((UIControllerComponent)component).InputHealthCheckSenderContidion();
        }

        public override void Read()
        {
            ((UIControllerComponent)component).SentHealthCheckCommand = ((HealthCheckSenderBaseData)BaseData).SentCommand;
            ((UIControllerComponent)component).SentHealthCheckCommandTime = ((HealthCheckSenderBaseData)BaseData).SentTime;
        }

        public override void Work()
        {
            ((UIControllerComponent)component).InputHealthCheckSenderAction();
        }
    }
}
