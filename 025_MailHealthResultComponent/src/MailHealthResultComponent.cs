/*
 * Sends received text through a plugin mailbox, then signals that it was handled, cycling between
 * two states. The input message is open in WaitForContent. Its Work mails Content, which that
 * message fills, and enters SendContentProcessed. That state opens the output message, whose Work
 * returns the component to WaitForContent.
 */
using ComponentBase;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Services;
using System;
using System.Threading;
using Integration.Communication;

namespace MailHealthResultComponent
{
    public class MailHealthResultComponent : Component
    {
        private enum States
        {
            WaitForContent,
            SendContentProcessed
        }

        private readonly IMailBox mail;

        private States ComponentState
        {
            get;
            set;
        }

        public string Content;
        /// <summary>
        /// Token handed to each send; it is cancelled during disposal before the mailbox is
        /// disposed.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public MailHealthResultComponent(ILogger logger, bool isAgentEnabled)
        {
            mail = PluginMailBoxFactory.CreateInstance(logger, "CalvaraHealthResult", 100000, isAgentEnabled, false);

            var inputMailContent = new InputMailHealthResultMessage(this);
            Messages.Add(inputMailContent);

            var outputMailHealthResultProcessed = new OutputMailHealthResultProcessedMessage(this);
            Messages.Add(outputMailHealthResultProcessed);
        }

        public override void InitComponent()
        {
            ComponentState = States.WaitForContent;
        }

        public bool InputMailContentCondition()
        {
            return ComponentState == States.WaitForContent;
        }

        public void InputMailContentAction()
        {
            mail.SendContent(Content, cts.Token);
            // The state changes only after SendContent returns; if it throws, the component stays
            // in WaitForContent.
            ComponentState = States.SendContentProcessed;
        }

        public bool OutputMailHealthResultProcessedCondition()
        {
            return ComponentState == States.SendContentProcessed;
        }

        public void OutputMailHealthResultProcessedAction()
        {
            ComponentState = States.WaitForContent;
        }

        protected override void Dispose(bool disposing)
        {
            if (IsDisposed) return;

            if (disposing)
            {
                // The token source and then the mailbox are each released inside their own try, so
                // one failure cannot skip the others.
                try { cts.Cancel(); } catch { }
                finally { try { cts.Dispose(); } catch { } }
                try { mail.Dispose(); } catch { }
            }

            base.Dispose(disposing);
        }
    }
}
