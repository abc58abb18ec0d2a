/*
 * Defines the empty ticker payload and the input side of a tick. A UIControllerComponent accepts
 * the tick through its ticker condition and handles it in its ticker action.
 */
namespace ComponentsLightning.Data;

class TickerBaseData
    : BaseData
{
    /// <summary>
    /// Nothing to copy, since a tick carries no data.
    /// </summary>
    public override void Copy(BaseData baseData)
    {
    }
}

class InputTickerMessage
    : InputMessage
{
    public InputTickerMessage(Component component)
        : base(component)
    {
        BaseData = new TickerBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((UIControllerComponent)component).InputTickerCondition();
    }

    public override void Read()
    {
    }

    public override void Work()
    {
        ((UIControllerComponent)component).InputTickerAction();
    }
}
