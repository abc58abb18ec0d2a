/*
 * Output message with an empty InputActionToBuffer payload, so Write fills nothing.
 * CalculateCondition and Work call the owning component, which must be a UIControllerComponent.
 */
namespace ComponentsLightning.Data
{
    internal class OutputInputActionToBufferMessage : OutputMessage
    {
        public OutputInputActionToBufferMessage(Component component) : base(component)
        {
            BaseData = new InputActionToBuffer();
        }

        public override bool CalculateCondition()
        {
            return ((UIControllerComponent)component).OutputInputActionCondition();
        }

        public override void Write()
        {
        }

        public override void Work()
        {
            ((UIControllerComponent)component).OutputInputActionAction();
        }
    }
}
