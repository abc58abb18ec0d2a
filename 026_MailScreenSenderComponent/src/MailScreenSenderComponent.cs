using System.Threading;
using ComponentBase;
using InterComponentContracts.Datas;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Services;
using Integration.Communication;

# nullable disable
namespace MailScreenSenderComponent
{
    class InputActionFromBufferMessage : InputMessage
    {
        public InputActionFromBufferMessage(ComponentBase.Component component) : base(component)
        {
            Data = new ActionFromBuffer();
        }

        /// <summary>
        /// The message is processed only while the component waits for content, which is its only
        /// state.
        /// </summary>
        public override bool CalculateCondition()
        {
            return ((MailScreenSenderComponent)Component).InputMailContentCondition();
        }

        public override void Read()
        {
            ((MailScreenSenderComponent)Component).Content = ((ActionFromBuffer)Data).serializedAction;
        }

        public override void Work()
        {
            ((MailScreenSenderComponent)Component).InputMailContentAction();
        }
    }

    public class MailScreenSenderComponent : ComponentBase.Component
    {
        private enum States
        {
            WaitForContent
        }

        readonly IMailBox mail;
        private States ComponentState { get; set; }
        /// <summary>
        /// Starts empty so a send before any Read never passes null.
        /// </summary>
        public string Content = string.Empty;
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public MailScreenSenderComponent(ILogger logger, bool isAgentEnabled)
        {
            // The mailbox is created once per component and owned by it; Dispose releases it.
            mail = PluginMailBoxFactory.CreateInstance(logger, "CalvaraScreen", 10000000, isAgentEnabled, false);

            var actionMessage = new InputActionFromBufferMessage(this);
            Messages.Add(actionMessage);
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
            // Sends whatever Read last copied into Content; the shared token lets Dispose cancel a
            // pending send.
            mail.SendContent(Content, cts.Token);
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the token source and mailbox are released at
            // most once.
            if (IsDisposed) return;
            if (disposing)
            {
                // Cancel first so an in-flight SendContent sees the token before the source is
                // disposed; disposing first would make Cancel throw. Each call is guarded so a
                // failure here still lets the mailbox and base class be released.
                try { cts.Cancel(); } catch { } finally { try { cts.Dispose(); } catch { } }
                try { mail.Dispose(); } catch { }
            }
            base.Dispose(disposing);
        }
    }
}
