/*
 * Queues user actions first in, first out in four parallel lists and drives a small state machine
 * that decides when entries may be added and sent. Callers set the public action fields and then
 * trigger InputAction, which appends them. InputInputAction appends a synthetic "Input" entry. An
 * entry whose user action is "Input" first passes through a graphic-initialized output state, and
 * OutputAction drops the head entry until the queue is empty.
 */
using System;
using System.Collections.Generic;
using ComponentsLightning.Data;
using NLog;

namespace ComponentsLightning
{
    public class ViewComponentBuffer : Component
    {
        private enum States
        {
            WaitForInput,
            SendGraphicInitialized,
            SendInput,
        };

        private States componentState;

        /// <summary>
        /// Staging fields written before InputAction copies them into the lists as one entry.
        /// </summary>
        public string userAction = string.Empty;
        public string modalUserAction = string.Empty;
        public string receiptAction = string.Empty;
        public Guid actionGuid = Guid.Empty;

        /// <summary>
        /// Index i in all four lists forms a single entry; every add and remove touches all four,
        /// so their lengths stay equal.
        /// </summary>
        public List<string> userActions;
        public List<string> modalUserActions;
        public List<string> receiptActions;
        public List<Guid> actionGuids;

        private States ComponentState
        {
            get { return componentState; }
            // Every state change is logged at Info level, including repeated assignments of the
            // same state.
            set
            {
                Log.Info(value.ToString());
                componentState = value;
            }
        }
        private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

        public ViewComponentBuffer()
        {
            InputUserActionToBufferMessage userActionToBuffer = new InputUserActionToBufferMessage(this);
            messages.Add(userActionToBuffer);
            InputInputActionToBufferMessage inputActionToBufferMessage = new InputInputActionToBufferMessage(this);
            messages.Add(inputActionToBufferMessage);
            OutputGraphicInitializedMessage outputGraphicInitializedMessage = new OutputGraphicInitializedMessage(this);
            messages.Add(outputGraphicInitializedMessage);
            OutputUserActionMessage out1 = new OutputUserActionMessage(this);
            messages.Add(out1);
            userActions = new List<string>();
            modalUserActions = new List<string>();
            receiptActions = new List<string>();
            actionGuids = new List<Guid>();
        }

        public override void Init()
        {
            ComponentState = States.WaitForInput;
        }

        public bool InputCondition()
        {
            // Input is refused in SendGraphicInitialized, so no entry is queued until
            // OutputGraphicInitializedAction runs.
            return ComponentState == States.WaitForInput || (ComponentState == States.SendInput);
        }

        public void InputAction()
        {
            Log.Debug("ViewComponentBuffer:InputAction");
            userActions.Add(userAction);
            modalUserActions.Add(modalUserAction);
            receiptActions.Add(receiptAction);
            actionGuids.Add(actionGuid);
            Log.Info("Buffer size: " + userActions.Count.ToString());
            ComponentState = States.SendInput;
            // A staged "Input" action diverts to SendGraphicInitialized; InputInputAction's own
            // "Input" entry does not.
            if (userAction == "Input")
                ComponentState = States.SendGraphicInitialized;
        }

        public bool InputInputCondition()
        {
            return (ComponentState == States.WaitForInput) || (ComponentState == States.SendInput);
        }

        /// <summary>
        /// Queues an "Input" user action with empty modal and receipt actions and an empty Guid.
        /// </summary>
        public void InputInputAction()
        {
            Log.Debug("ViewComponentBuffer:InputInputAction");
            userActions.Add("Input");
            modalUserActions.Add(string.Empty);
            receiptActions.Add(string.Empty);
            actionGuids.Add(Guid.Empty);
            Log.Info("Buffer size: " + userActions.Count.ToString());
            ComponentState = States.SendInput;
        }

        public bool OutputGraphicInitializedCondition()
        {
            return ComponentState == States.SendGraphicInitialized;
        }

        /// <summary>
        /// Only changes state; the queued entries stay until OutputAction removes them.
        /// </summary>
        public void OutputGraphicInitializedAction()
        {
            Log.Debug("ViewComponentBuffer:OutputGraphicInitializedAction");
            ComponentState = States.SendInput;
        }

        public bool OutputCondition()
        {
            return ComponentState == States.SendInput;
        }

        /// <summary>
        /// Removes index 0 from each list, which is the oldest entry. For example, with two entries
        /// queued, the first call leaves one and stays in SendInput, and the second empties the
        /// queue and returns to WaitForInput.
        /// </summary>
        public void OutputAction()
        {
            Log.Debug("ViewComponentBuffer:OutputAction");
            userActions.RemoveRange(0, 1);
            modalUserActions.RemoveRange(0, 1);
            receiptActions.RemoveRange(0, 1);
            actionGuids.RemoveRange(0, 1);
            if (userActions.Count == 0)
                ComponentState = States.WaitForInput;
        }


    }
}
