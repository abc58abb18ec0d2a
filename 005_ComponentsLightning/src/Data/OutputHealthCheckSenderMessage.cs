/*
 * Publishes a health-check command from a HealthCheckSenderComponent. When its sender condition
 * holds, Write copies the component's Command and CommandTime into the payload, and Work runs the
 * sender action.
 */
namespace ComponentsLightning.Data;

class OutputHealthCheckSenderMessage
    : OutputMessage
{
    public OutputHealthCheckSenderMessage(Component component)
        : base(component)
    {
        BaseData = new HealthCheckSenderBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((HealthCheckSenderComponent)component).OutputSenderCondition();
    }

    public override void Write()
    {
        ((HealthCheckSenderBaseData)BaseData).SentCommand = ((HealthCheckSenderComponent)component).Command;
        ((HealthCheckSenderBaseData)BaseData).SentTime = ((HealthCheckSenderComponent)component).CommandTime;
    }

    public override void Work()
    {
        ((HealthCheckSenderComponent)component).OutputSenderAction();
    }
}
