/*
 * Outgoing ticker message that carries a TickerData payload and hands its readiness check and work
 * step to the owning ticker component; Write does nothing.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace PluginTickerComponent
{
    class OutputTickerMessage : OutputMessage
    {
        public OutputTickerMessage(Component component) : base(component)
        {
            Data = new TickerData();
        }

        public override bool CalculateCondition()
        {
            // The cast throws unless the owner is a PluginTickerComponent.
            return ((PluginTickerComponent)Component).OutputTickerCondition();
        }

        public override void Write()
        {

        }

        public override void Work()
        {
            ((PluginTickerComponent)Component).OutputTickerAction();
        }
    }
}
