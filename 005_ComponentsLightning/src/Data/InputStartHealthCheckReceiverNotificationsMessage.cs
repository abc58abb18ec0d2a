/*
 * Delivers a start signal with no payload to a HealthCheckReceiverComponent. The component's own
 * condition gates it, and Work runs its start-notifications action.
 */
namespace ComponentsLightning.Data;

class InputStartHealthCheckReceiverNotificationsMessage
    : InputMessage
{
    public InputStartHealthCheckReceiverNotificationsMessage(Component component)
        : base(component)
    {
        BaseData = new StartHealthCheckReceiverNotificationsBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((HealthCheckReceiverComponent)component).InputStartNotificationsCondition();
    }

    /// <summary>
    /// Empty because the start payload type has no fields to hand over.
    /// </summary>
    public override void Read()
    {
    }

    public override void Work()
    {
        ((HealthCheckReceiverComponent)component).InputStartNotificationsAction();
    }
}
