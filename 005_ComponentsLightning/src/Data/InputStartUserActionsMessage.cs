/*
 * Start signal with no payload for a ViewComponentUserActions. Its own condition method gates the
 * message, Read copies nothing, and Work runs its start action.
 */
namespace ComponentsLightning.Data;

class InputStartUserActionsMessage
    : InputMessage
{
    public InputStartUserActionsMessage(Component component)
        : base(component)
    {
        BaseData = new StartUserActionBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((ViewComponentUserActions)component).InputStartUserActionsCondtion();
    }

    public override void Read()
    {
    }

    public override void Work()
    {
        ((ViewComponentUserActions)component).InputStartUserActionsAction();
    }
}
