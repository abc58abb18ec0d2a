/*
 * Buffers serialized action strings and releases them one at a time, oldest first. The input
 * message copies the incoming string into SerializedAction, and its Work step appends that string
 * to SerializedActions and switches to SendAction. The output message is enabled only in
 * SendAction: it sends the first list entry and then removes it. When the list empties, the
 * component returns to WaitForAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;
using NLog;
using System;
using System.Collections.Generic;

namespace ViewActionBufferComponent
{
    internal class InputActionToBufferMessage : InputMessage
    {

        public InputActionToBufferMessage(Component component) : base(component)
        {
            this.Data = new ActionToBuffer();
        }

        public override bool CalculateCondition()
        {
            return ((ViewActionBufferComponent)this.Component).InputCondition();
        }

        /// <summary>
        /// Stores the incoming string in the shared SerializedAction field, which InputAction later
        /// appends to the list.
        /// </summary>
        public override void Read()
        {
            ((ViewActionBufferComponent)this.Component).SerializedAction = ((ActionToBuffer)this.Data).serializedAction;
        }

        public override void Work()
        {
            ((ViewActionBufferComponent)base.Component).InputAction();
        }
    }

    internal class OutputActionFromBufferMessage : OutputMessage
    {
        public OutputActionFromBufferMessage(Component component) : base(component)
        {
            this.Data = new ActionFromBuffer();
        }

        public override bool CalculateCondition()
        {
            return ((ViewActionBufferComponent)this.Component).OutputActionCondition();
        }

        public override void Write()
        {
            ((ActionFromBuffer)this.Data).serializedAction = ((ViewActionBufferComponent)this.Component).SerializedActions[0];
        }

        public override void Work()
        {
            ((ViewActionBufferComponent)base.Component).OutputActionAction();
        }
    }

    public class ViewActionBufferComponent : Component
    {
        static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        enum States
        {
            WaitForAction,
            SendAction
        }
        /// <summary>
        /// WaitForAction is the enum's default value, so the state starts there even before
        /// InitComponent sets it.
        /// </summary>
        private States componentState;
        public string SerializedAction;
        public List<string> SerializedActions;

        private States ComponentState
        {
            get => this.componentState;
            set
            {
                Log.Trace(value.ToString());
                this.componentState = value;
            }
        }

        public ViewActionBufferComponent() : base()
        {
            InputActionToBufferMessage inputActionToBufferMessage = new InputActionToBufferMessage(this);
            base.Messages.Add(inputActionToBufferMessage);
            OutputActionFromBufferMessage outputActionFromBufferMessage = new OutputActionFromBufferMessage(this);
            base.Messages.Add(outputActionFromBufferMessage);
            this.SerializedAction = string.Empty;
            this.SerializedActions = new List<string>();
        }

        public override void InitComponent()
        {
            this.ComponentState = States.WaitForAction;
        }

        public bool InputCondition()
        {
            // Input is accepted in both states, so new actions keep queuing while older ones are
            // still waiting to be sent.
            return this.ComponentState == States.WaitForAction || this.ComponentState == States.SendAction;
        }

        public void InputAction()
        {
            Log.Debug("ViewActionBufferComponent:InputAction");
            this.SerializedActions.Add(this.SerializedAction);
            Log.Debug("Buffer size: " + this.SerializedActions.Count.ToString());
            this.ComponentState = States.SendAction;
        }

        public bool OutputActionCondition()
        {
            return this.ComponentState == States.SendAction;
        }

        public void OutputActionAction()
        {
            Log.Debug("ViewActionBufferComponent:OutputAction");
            // Example: inputs A then B give [A, B]. The first output sends A and leaves [B],
            // staying in SendAction. The second sends B, empties the list and returns to
            // WaitForAction.
            this.SerializedActions.RemoveRange(0, 1);
            if (this.SerializedActions.Count == 0)
            {
                this.ComponentState = States.WaitForAction;
            }
        }
    }
}
