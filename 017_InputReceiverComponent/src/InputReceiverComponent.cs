/*
 * Receives serialized input from a mailbox and passes it on through two framework messages. The
 * component starts in a waiting state, where only the start message's condition holds; its work
 * blocks until mailbox content arrives, stores it and switches to the sending state. In that state
 * the output message's Write copies the stored string into its data, and its Work waits again for
 * the next content, so the state stays at sending.
 */
using ComponentBase;
using InterComponentContracts.Datas;
using Integration.Communication;
using NLog;
using System;
using System.Threading;

namespace InputReceiverComponent
{
	public sealed class InputReceiverComponent : Component
	{
		private enum States
		{
			WaitForStart,
			SendInput,
		}

		private readonly ILogger log;
		private readonly Brarovo.Front.Api.TordeNo.Common.Services.IMailBox mail;
		private States ComponentState { get; set; }
		/// <summary>
		/// Stays empty until the first content arrives.
		/// </summary>
		public string SerializedInput { get; private set; } = string.Empty;
		private readonly CancellationTokenSource cts = new CancellationTokenSource();

		public InputReceiverComponent(ILogger log, bool isAgentEnabled)
		{
			this.log = log ?? throw new ArgumentNullException(nameof(log));
			this.mail = Integration.Communication.PluginMailBoxFactory.CreateInstance(
				log,
				"CalvaraInput",
				10_000,
				isAgentEnabled,
				false
			);

			InputStartInputReceiverMessage inputStartInputReceiverMessage = new(this);
			Messages.Add(inputStartInputReceiverMessage);

			OutputInputMessage outputInputMessage = new(this);
			Messages.Add(outputInputMessage);
		}

		public override void InitComponent()
		{
			ComponentState = States.WaitForStart;
		}


		public bool InputStartReceivingCondition()
		{
			return ComponentState == States.WaitForStart;
		}

		/// <summary>
		/// Blocks the calling thread on the mailbox with the component's token. The state changes
		/// only after WaitContent returns, so if it throws, both the state and SerializedInput keep
		/// their previous values.
		/// </summary>
		private void GetNotification()
		{
			SerializedInput = mail.WaitContent(cts.Token);
			ComponentState = States.SendInput;
		}

		public void InputStartReceivingAction()
		{
			log.Debug("InputReceiverComponent:InputStartReceivingAction message got.");

			GetNotification();
		}

		public bool OutputInputCondition()
		{
			return ComponentState == States.SendInput;
		}

		/// <summary>
		/// Never resets to WaitForStart; only InitComponent sets that state.
		/// </summary>
		public void OutputInputAction()
		{
			GetNotification();
		}

		protected override void Dispose(bool disposing)
		{
			if (IsDisposed) return;
			if (disposing)
			{
				// Each step has its own try, so a failure in one still lets the others and the
				// base disposal run.
				try { cts.Cancel(); } catch { }
				try { cts.Dispose(); } catch { }
				try { mail.Dispose(); } catch { }
			}
			base.Dispose(disposing);
		}
	}

	internal class InputStartInputReceiverMessage : InputMessage
	{
		public InputStartInputReceiverMessage(Component component) : base(component)
		{
			Data = new StartInputReceiverData();
		}

		public override bool CalculateCondition()
		{
			return ((InputReceiverComponent)Component).InputStartReceivingCondition();
		}

		public override void Read()
		{
		}

		public override void Work()
		{
			((InputReceiverComponent)Component).InputStartReceivingAction();
		}
	}

	internal class OutputInputMessage : OutputMessage
	{
		public OutputInputMessage(Component component) : base(component)
		{
			Data = new InputData();
		}

		public override bool CalculateCondition()
		{
			return ((InputReceiverComponent)Component).OutputInputCondition();
		}

		public override void Write()
		{
		((InputData)Data).serializedInput = ((InputReceiverComponent)Component).SerializedInput;
		}

		public override void Work()
		{
			((InputReceiverComponent)Component).OutputInputAction();
		}
	}
}
