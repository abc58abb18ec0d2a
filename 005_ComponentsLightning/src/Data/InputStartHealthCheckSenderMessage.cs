/*
 * Start signal with no payload for a HealthCheckSenderComponent. The component's own condition
 * gates it, Read has nothing to copy, and Work starts sending.
 */
namespace ComponentsLightning.Data;

class InputStartHealthCheckSenderMessage
    : InputMessage
{
    public InputStartHealthCheckSenderMessage(Component component) : base(component)
    {
        BaseData = new StartHealthCheckSenderBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((HealthCheckSenderComponent)component).InputStartSendCondition();
    }

    public override void Read()
    {
    }

    public override void Work()
    {
        ((HealthCheckSenderComponent)component).InputStartSendAction();
    }
}
