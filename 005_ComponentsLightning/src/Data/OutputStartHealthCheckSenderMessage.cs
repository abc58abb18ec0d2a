/*
 * Declares the field-less start payload and the message a UIControllerComponent emits, gated by
 * its own condition, to start health-check sending. InputStartHealthCheckSenderMessage uses the
 * same payload type.
 */
namespace ComponentsLightning.Data;

class StartHealthCheckSenderBaseData
    : BaseData
{
}

class OutputStartHealthCheckSenderMessage
    : OutputMessage
{
    public OutputStartHealthCheckSenderMessage(Component component)
        : base(component)
    {
        BaseData = new StartHealthCheckSenderBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((UIControllerComponent)component).OutputStartHealthCheckSenderCondition();
    }

    public override void Write()
    {
    }

    public override void Work()
    {
        ((UIControllerComponent)component).OutputStartHealthCheckSenderAction();
    }
}
