/*
 * Declares the field-less user-actions start payload and the message a UIControllerComponent emits
 * when its condition holds. InputStartUserActionsMessage constructs the same payload type.
 */
namespace ComponentsLightning.Data;

class StartUserActionBaseData
    : BaseData
{
}

class OutputStartUserActionsMessage
    : OutputMessage
{
    public OutputStartUserActionsMessage(Component component)
        : base(component)
    {
        BaseData = new StartUserActionBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((UIControllerComponent)component).OutputStartUserActionsCondition();
    }

    public override void Write()
    {
    }

    public override void Work()
    {
        ((UIControllerComponent)component).OutputStartUserActionsAction();
    }
}
