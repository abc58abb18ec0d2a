/*
 * Produces a timer message that becomes ready again each time a blocking wait of the configured
 * number of minutes ends. The constructor registers one OutputComboTimerMessage. That message
 * passes its condition check to OutputComboTimerCondition and its work to OutputComboTimerAction,
 * which blocks the calling thread. Disposal ends the wait within about a second.
 */
using ComponentBase;
using InterComponentContracts.Datas;
using System;
using System.Threading;

namespace ComboTimerComponent
{
    public class ComboTimerComponent:Component
    {
        public ComboTimerComponent(int cacheExpirationTimeoutInMinutes)
        {
            this.cacheExpirationTimeoutInMinutes = cacheExpirationTimeoutInMinutes;

            var outputComboTimer=new OutputComboTimerMessage(this);
            Messages.Add(outputComboTimer);
        }

        private enum States
        {
            SendTick = 0,
        }

        private States ComponentState { get; set; }

        private readonly int cacheExpirationTimeoutInMinutes;

        public override void InitComponent()
        {
            ComponentState = States.SendTick;
        }

        public bool OutputComboTimerCondition()
        {
            // InitComponent sets SendTick and no shown code sets any other state, so in practice
            // readiness depends only on disposal.
            return ComponentState == States.SendTick && !IsDisposed;
        }

        public void OutputComboTimerAction()
        {
            var cacheTimeout = TimeSpan.FromMinutes(cacheExpirationTimeoutInMinutes);
            var sleepInterval = TimeSpan.FromSeconds(1);

            var remainingTime = cacheTimeout;
            // The wait runs in one-second slices so that disposal is noticed within a second. For
            // example, 2 minutes gives 120 slices, and zero or negative minutes skip the loop
            // entirely.
            while (remainingTime > TimeSpan.Zero && !IsDisposed)
            {
                var currentDelay = remainingTime > sleepInterval ? sleepInterval : remainingTime;
                Thread.Sleep(currentDelay);

                // Once disposed, this returns at once and leaves the state as it is.
                if (IsDisposed) return;

                remainingTime -= currentDelay;
            }

            if (!IsDisposed)
            {
                ComponentState=States.SendTick;
            }
            
        }
    }

    internal class OutputComboTimerMessage : OutputMessage
    {
        public OutputComboTimerMessage(Component component) : base(component)
        {
            Data = new ComboTimerData();
        }

        public override bool CalculateCondition()
        {
            return ((ComboTimerComponent)Component).OutputComboTimerCondition();
        }

        public override void Write()
        {
        }

        public override void Work()
        {
            ((ComboTimerComponent)Component).OutputComboTimerAction();
        }
    }
}
