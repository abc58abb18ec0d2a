/*
 * Ticker component that registers one output message; the message is ready while the state is
 * SendTick and the component is not disposed, and each work step blocks its calling thread for one
 * second.
 */
using ComponentBase;
using System.Threading;

namespace PluginTickerComponent
{
    public class PluginTickerComponent : Component
    {
        enum States
        {
            SendTick
        }

        private States ComponentState { get; set; }

        public PluginTickerComponent()
        {
            var outputTickerMessage = new OutputTickerMessage(this);
            Messages.Add(outputTickerMessage);
        }

        public override void InitComponent()
        {
            ComponentState = States.SendTick;
        }

        public bool OutputTickerCondition()
        {
            return ComponentState == States.SendTick
                && !IsDisposed;
        }

        public void OutputTickerAction()
        {
            // Blocks the caller for one second, which spaces out successive ticks.
            Thread.Sleep(1000);
            ComponentState = States.SendTick;
        }
    }
}
