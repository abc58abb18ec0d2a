/*
 * Blocks a component pipeline until the KDS balancer service reports its kitchens, then publishes
 * whether more than one kitchen is available. The input message starts a wait, WaitAction polls
 * the service and stores the outcome in IsMultiKitchenReady, and the output message copies that
 * flag into its data and returns the component to idle. The shared state field orders these steps:
 * each message condition reads it and each action advances it.
 */
using ComponentBase;
using InterComponentContracts.Datas;
using Integration.KdsBalancerPlugin;
using NLog;
using System;
using System.Diagnostics;
using System.Threading;

namespace KdsBalancerWaitComponent
{
    public sealed class KdsBalancerWaitComponent : Component
    {
        private enum States
        {
            WaitingInputMessageFromController,
            WaitingInProgress,
            WaitingIsOver
        }

        private readonly ILogger log;
        private readonly IMultipleKitchenService multipleKitchenService;
        /// <summary>
        /// The pause applies only after the service call throws; error or normal responses end the
        /// wait at once.
        /// </summary>
        private readonly TimeSpan triesDelay = TimeSpan.FromSeconds(1);
        private readonly TimeSpan waitTimeout;
        private States state;

        public KdsBalancerWaitComponent(ILogger log, int waitTimeoutInSeconds, IMultipleKitchenService multipleKitchenService)
        {
            // -1 is allowed and means no limit; any smaller value is rejected.
            if (waitTimeoutInSeconds < -1)
            {
                throw new ArgumentOutOfRangeException(nameof(waitTimeoutInSeconds));
            }

            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.multipleKitchenService = multipleKitchenService ?? throw new ArgumentNullException(nameof(multipleKitchenService));
            // For example, 30 gives a 30-second limit, while -1 maps to TimeSpan.MaxValue, so
            // polling ends only on a response or on disposal.
            waitTimeout = waitTimeoutInSeconds == -1 ? TimeSpan.MaxValue : TimeSpan.FromSeconds(waitTimeoutInSeconds);
            // Registering both messages lets the framework evaluate their conditions against this
            // component's state.
            WaitKdsBalancerInpMsg item = new WaitKdsBalancerInpMsg(this);
            Messages.Add(item);
            KdsBalancerWaitIsOverOutMsg item2 = new KdsBalancerWaitIsOverOutMsg(this);
            Messages.Add(item2);
        }

        public bool IsMultiKitchenReady { get; private set; }

        public override void InitComponent()
        {
            state = States.WaitingInputMessageFromController;
        }

        /// <summary>
        /// Also true in WaitingIsOver, so a new wait can start before the output message has been
        /// taken.
        /// </summary>
        public bool InputMessageCondition()
        {
            States stateOnEntry = state;
            return stateOnEntry == States.WaitingInputMessageFromController || stateOnEntry == States.WaitingIsOver;
        }

        public void WaitAction()
        {
            // Setting this before polling makes both message conditions false for the whole wait.
            state = States.WaitingInProgress;
            try
            {
                log.Trace("Waiting for KdsBalancerPlugin to start. Timeout: {@Timeout}", waitTimeout);
                IsMultiKitchenReady = WaitKdsBalancer(waitTimeout);
                log.Trace("KdsBalancerPlugin initialization result. IsMultiKitchenReady: {@IsMultiKitchenReady}", IsMultiKitchenReady);
            }
            catch (Exception e)
            {
                log.Error(e);
                IsMultiKitchenReady = false;
            } finally
            {
                // Runs even after an exception, so the output message always becomes eligible,
                // carrying false in that case.
                state = States.WaitingIsOver;
            }
            
        }

        private bool WaitKdsBalancer(TimeSpan timeout)
        {
            int tries = 0;
            var sw = Stopwatch.StartNew();

            // The do-while runs its body once before checking, so a timeout of 0 still makes one
            // attempt.
            do
            {
                try
                {
                    tries++;
                    log.Trace("Attempt to retrieve KDS balancer status. Tries: {@Tries}", tries);
                    var response = multipleKitchenService.GetKitchensStatuses();
                    if (response.Error)
                    {
                        log.Warn("KDS Balancer returned an error response. Aborting wait attempt.");
                        return false;
                    }
                    // At least two kitchens are needed for true; zero or one kitchen gives false.
                    if (response.Kitchens.Length > 1)
                    {
                        return true;
                    }
                    log.Warn("Single kitchen detected. Multi-kitchen mode disabled. Count: {@Count}", response.Kitchens.Length);
                    return false;
                }
                catch (Exception e)
                {
                    log.Error(e);
                    // With a 3-second timeout and a call that fails instantly, attempts happen
                    // near 0, 1 and 2 seconds; after the third sleep about 3000 ms have elapsed,
                    // so the loop stops.
                    Thread.Sleep(triesDelay);
                }
            }
            while (!IsDisposed && sw.ElapsedMilliseconds < timeout.TotalMilliseconds);

            // When the loop ended because of disposal, no warning is logged.
            if (!IsDisposed)
            {
                log.Warn("KDS Balancer service unavailable after timeout period of {@Timeout}.", timeout);
            }
            return false;
        }

        public bool WaitIsOverOutMsgCondition()
        {
            return state == States.WaitingIsOver;
        }

        public void AfterWaitIsOverAction()
        {
            state = States.WaitingInputMessageFromController;
        }
    }

    /// <summary>
    /// The casts below assume the owning component is a KdsBalancerWaitComponent.
    /// </summary>
    public class KdsBalancerWaitIsOverOutMsg : OutputMessage
    {
        public KdsBalancerWaitIsOverOutMsg(Component component)
            : base(component)
        {
            Data = new KdsBalancerWaitResultData();
        }

        public override bool CalculateCondition()
        {
            return ((KdsBalancerWaitComponent)Component).WaitIsOverOutMsgCondition();
        }

        /// <summary>
        /// Copies the flag that WaitAction set, so it must run after the wait completes.
        /// </summary>
        public override void Write()
        {
            ((KdsBalancerWaitResultData)Data).IsInitializedSuccess = ((KdsBalancerWaitComponent)Component).IsMultiKitchenReady;
        }

        /// <summary>
        /// Resetting the state makes this message's condition false again, so it is sent only once
        /// per wait.
        /// </summary>
        public override void Work()
        {
            ((KdsBalancerWaitComponent)Component).AfterWaitIsOverAction();
        }
    }

    public class WaitKdsBalancerInpMsg : InputMessage
    {
        public WaitKdsBalancerInpMsg(Component component) : base(component)
        {
            Data = new WaitKdsBalancerData();
        }

        public override bool CalculateCondition()
        {
            return ((KdsBalancerWaitComponent)Component).InputMessageCondition();
        }

        public override void Work()
        {
            ((KdsBalancerWaitComponent)Component).WaitAction();
        }

    }
}
