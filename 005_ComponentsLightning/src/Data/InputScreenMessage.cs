/*
 * Carries screen text into a ViewActionComponent. CalculateCondition asks the component whether it
 * accepts input, Read hands over ScreenContent, and Work runs the component's input action.
 */
namespace ComponentsLightning.Data;

class InputScreenMessage : InputMessage
{
    public InputScreenMessage(Component component) : base(component)
    {
        BaseData = new ScreenBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((ViewActionComponent)component).InputCondition();
    }

    public override void Read()
    {
        ((ViewActionComponent)component).ScreenContent = ((ScreenBaseData)BaseData).ScreenContent;
    }

    public override void Work()
    {
        ((ViewActionComponent)component).InputAction();
    }

}
