/*
 * Output message with an empty payload, so Write fills nothing. CalculateCondition and Work call
 * the owning component, which must be a ViewComponentBuffer or the casts throw.
 */
namespace ComponentsLightning.Data
{
    internal class OutputGraphicInitializedMessage : OutputMessage
    {
        public OutputGraphicInitializedMessage(Component component) : base(component)
        {
            BaseData = new GraphicInitializedBaseData();
        }

        public override bool CalculateCondition()
        {
            return ((ViewComponentBuffer)component).OutputGraphicInitializedCondition();
        }

        public override void Write()
        {
        }

        public override void Work()
        {
            ((ViewComponentBuffer)component).OutputGraphicInitializedAction();
        }
    }
}
