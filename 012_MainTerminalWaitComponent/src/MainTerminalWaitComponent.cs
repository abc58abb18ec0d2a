/*
 * Waits for the main terminal's connection status to change by polling the operation service once
 * per delay and reports the result through an output message. The input message is eligible only
 * in WaitForStart while the component is not disposed. Its Work runs WaitStatusChanged, which
 * blocks the calling thread until the status flips, the component is disposed or the timeout
 * passes. The finally block then moves the state to SendingNotification, which enables the output
 * message. That message copies IsMainTerminalAvailable into its data, and its Work resets the
 * state to WaitForStart for the next cycle.
 */
using System;
using System.Diagnostics;
using System.Threading;
using ComponentBase;
using InterComponentContracts.Datas;
using NLog;
using Brarovo.Front.Api;

namespace MainTerminalWaitComponent
{
	/// <summary>
	/// Ожидает подключения основного терминала.
	/// </summary>
	public class MainTerminalWaitComponent : Component
	{
		private readonly IOperationService operationService;
		private readonly ILogger logger;
		private readonly TimeSpan timeOutInSeconds;

		private readonly TimeSpan delay = TimeSpan.FromSeconds(1);
		private States componentState;

		public bool IsMainTerminalAvailable { get; private set; }

		/// <summary>
		/// Создает компонент ожидания событий.
		/// </summary>
		/// <param name="operationService">Сервис операций фронт-офиса.</param>
		/// <param name="logger">Логгер.</param>
		/// <param name="timeOutInSeconds">Таймаут ожидания подключения основного терминала в секундах.</param>
		public MainTerminalWaitComponent(IOperationService operationService, ILogger logger, int timeOutInSeconds)
		{
			this.logger = logger ?? throw new ArgumentNullException("logger");
			this.operationService = operationService ?? throw new ArgumentNullException("operationService");
			if (timeOutInSeconds < -1) throw new ArgumentOutOfRangeException("timeOutInSeconds");

			// A value of -1 means no timeout and maps to TimeSpan.MaxValue, so the elapsed-time
			// checks never trip; for example, 30 becomes 30 seconds.
			this.timeOutInSeconds = timeOutInSeconds == -1 ? TimeSpan.MaxValue : TimeSpan.FromSeconds((double)timeOutInSeconds);

			var waitMainTerminalInpMsg = new WaitMainTerminalInpMsg(this);
			Messages.Add(waitMainTerminalInpMsg);

			var mainTerminalWaitIsOverOutMsg = new MainTerminalWaitIsOverOutMsg(this);
			Messages.Add(mainTerminalWaitIsOverOutMsg);
		}

		/// <inheritdoc />
		public override void InitComponent()
		{
			// Every wait begins from "unavailable", so the first cycle always waits, with the
			// timeout, for the terminal to connect.
			IsMainTerminalAvailable = false;

			componentState = States.WaitForStart;

			this.logger.Info("{0} props, timeout: {1} in seconds, delay: {2} in seconds.",
				nameof(MainTerminalWaitComponent),
				timeOutInSeconds.TotalSeconds,
				delay.TotalSeconds);
		}

		public bool InputCondition()
		{
			// The IsDisposed check stops a new wait from starting after disposal.
			return componentState == States.WaitForStart && !IsDisposed;
		}

		public bool OutputCondition()
		{
			return componentState == States.SendingNotification;
		}

		public void OutputAction()
		{
			// IsMainTerminalAvailable is kept across cycles, so the next wait watches for the
			// opposite status.
			componentState = States.WaitForStart;
		}

		/// <summary>
		/// Ожидает изменения статуса подключения основного терминала.
		/// По завершении работы метода необходимо извещать плагин.
		/// Если метод прерван, то IsMainTerminalAvailable = false.
		/// </summary>
		public void WaitStatusChanged()
		{
			try
			{
				componentState = States.WaitForStatusChanged;
				var watch = new Stopwatch();

				// The timeout applies only while waiting for the terminal to become available; if
				// it is already available, the loop waits for a drop with no time limit.
				bool waitTimeOut = !IsMainTerminalAvailable;
				if (waitTimeOut)
				{
					watch.Start();
				}

				bool statusChanged = false;
				while (true)
				{
					// The loop sleeps only when the status is unchanged, so a detected change
					// breaks out without the one-second delay.
					bool status = operationService.IsConnectedToMainTerminal();
					if (IsMainTerminalAvailable != status)
					{
						IsMainTerminalAvailable = status;
						statusChanged = true;
						if (!IsMainTerminalAvailable)
						{
							logger.Warn("The main terminal is unavailable.");
						}

					}
					else
					{
						//даем подумать
						Thread.Sleep(delay);
					}

					// With a 5-second timeout and no connection, about five polls pass before the
					// elapsed 5000 ms ends the loop, leaving the status false.
					var timeIsOver = waitTimeOut && watch.ElapsedMilliseconds >= timeOutInSeconds.TotalMilliseconds;

					if (IsDisposed || statusChanged || timeIsOver) break;
				}

				// The timeout warning is logged only when the component is not disposed and the
				// terminal is still unavailable. If the stopwatch was never started, the elapsed
				// time is 0 and no warning is written.
				var isAvailibleIsNotChanged = !IsDisposed && !IsMainTerminalAvailable;
				if (isAvailibleIsNotChanged)
				{
					var timeIsOver = watch.ElapsedMilliseconds > timeOutInSeconds.TotalMilliseconds;
					if (timeIsOver)
					{
						logger.Warn("The main terminal waiting time has been interrupted due to a timeout.");
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				// On any failure the reported result is forced to unavailable.
				IsMainTerminalAvailable = false;
			}
			finally
			{
				// Running this in finally means the output message becomes eligible even after an
				// exception.
				componentState = States.SendingNotification;
			}
		}

		private enum States
		{
			WaitForStart = 0,
			WaitForStatusChanged = 1,
			SendingNotification = 2
		}
	}


	/// <summary>
	/// Исходящее сообщение говорило плагину, что ожидание окончено.
	/// </summary>
	public class MainTerminalWaitIsOverOutMsg : OutputMessage
	{
		public MainTerminalWaitIsOverOutMsg(MainTerminalWaitComponent mainTerminalWaitComponent) : base(mainTerminalWaitComponent)
		{
			Data = new MainTerminalComponentWaitResultData();
		}

		/// <summary>
		/// The message fires only after a wait has finished.
		/// </summary>
		public override bool CalculateCondition() => ((MainTerminalWaitComponent)Component).OutputCondition();

		public override void Write()
		{
			var mainTerminalWaitComponent = ((MainTerminalWaitComponent)Component);
			((MainTerminalComponentWaitResultData)Data).IsInitializedSuccess = mainTerminalWaitComponent.IsMainTerminalAvailable;
		}

		public override void Work() => ((MainTerminalWaitComponent)Component).OutputAction();
	}

	/// <summary>
	/// Входящее сообщение от плагина на запуск компонента.
	/// </summary>
	public class WaitMainTerminalInpMsg : InputMessage
	{
		public WaitMainTerminalInpMsg(MainTerminalWaitComponent mainTerminalWaitComponent) : base(mainTerminalWaitComponent)
		{
			Data = new WaitMainTerminalData();
		}

		public override bool CalculateCondition() => ((MainTerminalWaitComponent)Component).InputCondition();

		public override void Work() => ((MainTerminalWaitComponent)Component).WaitStatusChanged();
	}
}
