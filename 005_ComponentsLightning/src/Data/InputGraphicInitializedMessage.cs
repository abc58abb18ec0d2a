/*
 * Input message with an empty payload, so Read copies nothing. CalculateCondition and Work both
 * call the owning component, which must be a UIControllerComponent or the casts throw.
 */
namespace ComponentsLightning.Data
{
    internal class InputGraphicInitializedMessage : InputMessage
    {
        public InputGraphicInitializedMessage(Component component) : base(component)
        {
            BaseData = new GraphicInitializedBaseData();
        }

        public override bool CalculateCondition()
        {
            return ((UIControllerComponent)component).InputGraphicInitializedCondition();
        }

        public override void Read()
        {
        }

        public override void Work()
        {
            ((UIControllerComponent)component).InputGraphicInitializedAction();
        }
    }
}
