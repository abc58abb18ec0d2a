/*
 * Emits a tick from a TickerComponent, gated by its ticker condition. The message uses the empty
 * TickerBaseData payload shared with InputTickerMessage, so Write has nothing to fill.
 */
namespace ComponentsLightning.Data;

class OutputTickerMessage
    : OutputMessage
{
    public OutputTickerMessage(Component component)
        : base(component)
    {
        BaseData = new TickerBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((TickerComponent)component).OutputTickerCondition();
    }

    public override void Write()
    {
    }

    public override void Work()
    {
        ((TickerComponent)component).OutputTickerAction();
    }
}
