/*
 * Declares the field-less start payload and the message a UIControllerComponent emits to start
 * screen receiving. InputStartScreenReceiverMessage uses the same payload type, so Write has
 * nothing to fill.
 */
namespace ComponentsLightning.Data;

class StartScreenReceiverBaseData
    : BaseData
{
}

class OutputStartScreenReceiverMessage
    : OutputMessage
{
    public OutputStartScreenReceiverMessage(Component component)
        : base(component)
    {
        BaseData = new StartScreenReceiverBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((UIControllerComponent)component).OutputStartScreenReceiverCondition();
    }

    public override void Write()
    {
    }

    public override void Work()
    {
        ((UIControllerComponent)component).OutputStartScreenReceiverAction();
    }
}
