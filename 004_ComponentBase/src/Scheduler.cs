/*
 * Connects components through their messages and runs them on the thread pool. AddComponent pairs
 * each input message with every output message from another component whose Data has the same
 * runtime type. Start initializes the components, then repeatedly takes the first pair whose input
 * and output conditions are both true, copies the data across, and runs both sides' Work in
 * parallel. The queue, the conditions and the running-work counter are all accessed under one
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;

namespace ComponentBase
{
	public sealed class Scheduler : IDisposable
	{
		private readonly List<Component> components = new List<Component>();
		private readonly List<InputMessage> inputMessages = new List<InputMessage>();
		private readonly List<OutputMessage> outputMessages = new List<OutputMessage>();
		private readonly List<SameMessages> messagesQueue = new List<SameMessages>();
		private readonly object obj = new object();
		/// <summary>
		/// Counts dispatched Work callbacks that have not finished yet; each dispatch adds two and
		/// each callback subtracts one.
		/// </summary>
		private int executingProc;

		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Dispose the specified components.
		/// </summary>
		public void Dispose()
		{
			foreach (Component c in components)
			{
				c.Dispose();
			}
		}

		public void AddComponent(Component c)
		{
			components.Add(c);

			// Both branches check the new message against messages already registered, so each
			// matching input/output pair is queued once, whichever component was added first.
			foreach (Message msg in c.Messages)
			{
				if (msg is InputMessage inp)
				{
					inputMessages.Add(inp);

					foreach (OutputMessage outp in outputMessages)
					{
						if (outp.Component != c && outp.Data.GetType() == inp.Data.GetType())
						{
							var mpair = new SameMessages(inp, outp);
							messagesQueue.Add(mpair);
						}
					}
				}
				else if (msg is OutputMessage outp)
				{
					outputMessages.Add(outp);

					foreach (InputMessage inMsg in inputMessages)
					{
						if (inMsg.Component != c && inMsg.Data.GetType() == outp.Data.GetType())
						{
							var mpair = new SameMessages(inMsg, outp);
							messagesQueue.Add(mpair);
						}
					}
				}
			}
		}

		private void InitAll()
		{
			// One try wraps the whole loop, so an exception from any component is logged and the
			// components after it are not initialized.
			try
			{
				foreach (Component c in components)
				{
					if (!c.IsDisposed)
					{
						c.InitComponent();

						// Checked again because InitComponent is virtual and may leave the
						// component disposed.
						if (!c.IsDisposed)
						{
							c.CalculateConditions();
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		private bool ProcessMessages()
		{
			SameMessages messages = null;
			bool res;

			lock (this.obj)
			{
				int i;

				for (i = 0; i < messagesQueue.Count; i++)
				{
					if (messagesQueue[i].Input.Condition && messagesQueue[i].Output.Condition)
					{
						break;
					}
				}

				if (i < messagesQueue.Count)
				{
					messages = messagesQueue[i];

					messages.Output.Write();
					messages.Input.Data.Copy(messages.Output.Data);
					messages.Input.Read();

					// Clearing all conditions of both owners keeps either component out of further
					// pairs until its Work callback recomputes them.
					if (!messages.Input.Component.IsDisposed)
					{
						messages.Input.Component.ClearConditions();
					}

					if (!messages.Output.Component.IsDisposed)
					{
						messages.Output.Component.ClearConditions();
					}

					// Moving the dispatched pair to the end lets other ready pairs win the next
					// scan.
					messagesQueue.Remove(messages);
					messagesQueue.Add(messages); // move to the end
				}

				if (messages != null)
				{
					executingProc += 2;
				}

				// For example, one dispatch takes the counter from 0 to 2, and it falls back to 0
				// as both callbacks finish; only then, with no pair ready, does this return false
				// and end Start.
				res = (messages != null) || (executingProc > 0);
			}

			if (messages != null)
			{
				ThreadPool.QueueUserWorkItem(_ =>
					{
						try
						{
							messages.Output.Work();
						}
						catch (Exception ex)
						{
							Logger.Error(ex);
						}

						lock (this.obj)
						{
							try
							{
								Component c = messages.Output.Component;

								if (!c.IsDisposed)
								{
									c.CalculateConditions();
								}
							}
							catch (Exception ex)
							{
								Logger.Error(ex);
							}

							executingProc--;
						}
					}
				);

				ThreadPool.QueueUserWorkItem(_ =>
					{
						try
						{
							messages.Input.Work();
						}
						catch (Exception ex)
						{
							Logger.Error(ex);
						}

						lock (this.obj)
						{
							try
							{
								Component c = messages.Input.Component;

								if (!c.IsDisposed)
								{
									c.CalculateConditions();
								}
							}
							catch (Exception ex)
							{
								Logger.Error(ex);
							}

							executingProc--;
						}
					}
				);
			}
			else
			{
				// Avoids a busy spin while running work has yet to change any conditions.
				Thread.Sleep(1);
			}

			return res;
		}

		/// <summary>
		/// Initialize all components and process messages until cancellation
		/// is requested or no message is ready and no work is still running.
		/// </summary>
		public void Start(CancellationToken ctx)
		{
			InitAll();

			while (!ctx.IsCancellationRequested && ProcessMessages())
			{ }
		}
	}
}
