/*
 * Passes view state from a ViewBaseData payload to a ViewActionComponent. CalculateCondition
 * delegates to the component's ViewUpdateCondition, Read copies the error message and serialized
 * load state, and Work runs the view update action.
 */
namespace ComponentsLightning.Data;

class InputViewUpdateMessage : InputMessage
{
    public InputViewUpdateMessage(Component component) : base(component)
    {
        BaseData = new ViewBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((ViewActionComponent)component).ViewUpdateCondition();
    }

    public override void Read()
    {
        ((ViewActionComponent)component).ErrorMsg = ((ViewBaseData)this.BaseData).errorMsg;
        ((ViewActionComponent)component).LoadStateSerialized = ((ViewBaseData)this.BaseData).loadStateSerialized;

        // Keeps the last meaningful load state. After "abc" and then "", LoadStateSerialized is
        // empty, but LoadStateSerializedLastNotEmpty stays "abc"; null and whitespace-only values
        // are skipped alike.
        if (!string.IsNullOrWhiteSpace(((ViewBaseData)this.BaseData).loadStateSerialized))
        {
            ((ViewActionComponent)component).LoadStateSerializedLastNotEmpty = ((ViewBaseData)this.BaseData).loadStateSerialized;
        }
    }

    public override void Work()
    {
        ((ViewActionComponent)component).ViewUpdateAction();
    }
}
