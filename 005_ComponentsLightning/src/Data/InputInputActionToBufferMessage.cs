/*
 * Input message with an empty payload, so Read copies nothing. Its condition and work call the
 * owning component, which must be a ViewComponentBuffer.
 */
namespace ComponentsLightning.Data
{
    internal class InputInputActionToBufferMessage : InputMessage
    {
        public InputInputActionToBufferMessage(Component component) : base(component)
        {
            BaseData = new InputActionToBuffer();
        }

        public override bool CalculateCondition()
        {
            return ((ViewComponentBuffer)component).InputInputCondition();
        }

        public override void Read()
        {
        }

        public override void Work()
        {
            ((ViewComponentBuffer)component).InputInputAction();
        }
    }
}
