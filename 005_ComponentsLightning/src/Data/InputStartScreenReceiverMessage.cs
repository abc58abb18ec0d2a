/*
 * Start signal with no payload for a ScreenReceiverComponent. The component decides through its
 * own condition whether to accept it, and Work starts receiving.
 */
namespace ComponentsLightning.Data;

class InputStartScreenReceiverMessage
    : InputMessage
{
    public InputStartScreenReceiverMessage(Component component)
        : base(component)
    {
        BaseData = new StartScreenReceiverBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((ScreenReceiverComponent)component).InputStartReceivingCondition();
    }

    public override void Read()
    {
    }

    public override void Work()
    {
        ((ScreenReceiverComponent)component).InputStartReceivingAction();
    }
}
