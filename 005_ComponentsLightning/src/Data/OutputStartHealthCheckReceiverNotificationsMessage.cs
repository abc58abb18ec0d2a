/*
 * Defines the field-less start payload and the output message a UIControllerComponent emits when
 * its own condition holds. InputStartHealthCheckReceiverNotificationsMessage builds the same
 * payload type.
 */
namespace ComponentsLightning.Data;

class StartHealthCheckReceiverNotificationsBaseData
    : BaseData
{
}

class OutputStartHealthCheckReceiverNotificationsMessage
    : OutputMessage
{
    public OutputStartHealthCheckReceiverNotificationsMessage(Component component)
        : base(component)
    {
        BaseData = new StartHealthCheckReceiverNotificationsBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((UIControllerComponent)component).OutputStartHealthCheckReceiverNotificationsCondition();
    }

    /// <summary>
    /// Nothing to write, because the payload has no fields.
    /// </summary>
    public override void Write()
    {
    }

    public override void Work()
    {
        ((UIControllerComponent)component).OutputStartHealthCheckReceiverNotificationsAction();
    }
}
