/*
 * Publishes view state from a UIControllerComponent. Write copies its window state, error message
 * and serialized load state into a ViewBaseData payload, the type InputViewUpdateMessage reads,
 * and Work runs the controller's view update action.
 */
namespace ComponentsLightning.Data;

class OutputViewUpdateMessage
    : OutputMessage
{
    public OutputViewUpdateMessage(Component component)
        : base(component)
    {
        BaseData = new ViewBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((UIControllerComponent)component).ViewUpdateCondition();
    }

    public override void Write()
    {
        ((ViewBaseData)BaseData).windowState = ((UIControllerComponent)this.component).WindowState;
        ((ViewBaseData)BaseData).errorMsg = ((UIControllerComponent)this.component).errorMsg;
        ((ViewBaseData)BaseData).loadStateSerialized = ((UIControllerComponent)this.component).loadStateSerialized;
    }

    public override void Work()
    {
        ((UIControllerComponent)this.component).ViewUpdateAction();
    }
}
