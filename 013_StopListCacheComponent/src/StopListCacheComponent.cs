/*
 * Caches the current stop list as an XML string and moves through a three-state cycle shared with
 * its two messages. An input request fetches the list from the provider, serializes it into Result
 * and switches to WaitForSend. The output message then publishes Result and resets the state to
 * WaitForWork. A new input is also accepted while a result waits, so an unsent Result can be
 * overwritten.
 */
using System;
using ComponentBase;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace StopListCacheComponent
{
    public class StopListCacheComponent : Component
    {
        private readonly StopListProvider stopListProvider;
        private States componentState;
        public string Result;
        private readonly ILogger logger;

        public StopListCacheComponent(
            StopListProvider stopListProvider,
            ILogger logger)
        {
            this.stopListProvider = stopListProvider ?? throw new ArgumentNullException(nameof(stopListProvider));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Both messages keep a reference to this component and call back into its condition
            // and action methods.
            var inputMessage = new InputUpdateStopListCacheMessage(this);
            Messages.Add(inputMessage);
            var outputMessage = new OutputResultStopListCacheMessage(this);
            Messages.Add(outputMessage);
        }

        public override void InitComponent()
        {
            componentState = States.WaitForWork;
        }

        public bool InputStopListCommandCondition()
        {
            return componentState == States.WaitForWork || componentState == States.WaitForSend;
        }

        public void InputStopListCommandAction()
        {
            logger.TraceMethodStart();
            // InProgress makes both conditions false while the fetch runs.
            componentState = States.InProgress;
            try
            {
                var stopList = this.stopListProvider.GetStopList();
                Result = XmlSerializerHelper.Serialize(stopList);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // On failure the output is still sent, carrying an empty string instead of the
                // previous list.
                this.Result = string.Empty;
            }
            finally
            {
                // The finally block keeps the component from staying InProgress after an
                // exception, so both messages can become ready again.
                componentState = States.WaitForSend;
            }
            logger.TraceMethodEnd();
        }

        public bool OutputStopListCacheCondition()
        {
            return componentState == States.WaitForSend;
        }

        public void OutputStopListCacheAction()
        {
            componentState = States.WaitForWork;
        }

        private enum States
        {
            WaitForWork,
            InProgress,
            WaitForSend
        }
    }
}
