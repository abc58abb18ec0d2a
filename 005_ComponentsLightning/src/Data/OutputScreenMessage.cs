/*
 * Publishes screen text from a ScreenReceiverComponent. Write places its ScreenContent in a
 * ScreenBaseData payload, the same type InputScreenMessage reads, and Work runs the component's
 * output action.
 */
namespace ComponentsLightning.Data;

class OutputScreenMessage
    : OutputMessage
{
    public OutputScreenMessage(Component component)
        : base(component)
    {
        BaseData = new ScreenBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((ScreenReceiverComponent)component).OutputScreenCondition();
    }

    public override void Write()
    {
        ((ScreenBaseData)BaseData).ScreenContent = ((ScreenReceiverComponent)component).ScreenContent;
    }

    public override void Work()
    {
        ((ScreenReceiverComponent)component).OutputScreenAction();
    }
}
