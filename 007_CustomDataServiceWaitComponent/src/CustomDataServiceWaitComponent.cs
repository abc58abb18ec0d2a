/*
 * Waits for the custom data service to become usable, then reports whether it is. The input
 * message starts WaitAction, which repeatedly writes a test entry and reads back all custom data
 * until a try succeeds or the timeout passes. On success, every entry whose key contains this
 * terminal's id is written back with its existing value. A private state moves from waiting for
 * input, to wait in progress, to wait over; the output message fires only in the last state,
 * publishes IsAvailable and then returns the state to waiting for input.
 */
using InterComponentContracts.Datas;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Exceptions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CustomData = InterComponentServices.CustomDataExtension;

// ReSharper disable once CheckNamespace
namespace CustomDataServiceWaitComponent
{
    public class CustomDataServiceWaitComponent : ComponentBase.Component
    {
	    private const string TestCustomDataServiceValue = "This is a test message to check if the Custom Data Service is available.";
	    private const string TestCustomDataServiceKey = "CustomDataServiceWaitComponent_TestKey";

	    private readonly ILogger log;

	    private readonly Guid terminalId;

	    private readonly IOperationService operationService;

	    private States state;

	    public bool IsAvailable { get; private set; }

	    private const double TriesDelayInSeconds = 1; //Задержка между попытками работы с Custom Data Service

	    private readonly TimeSpan waitTimeout;

	    // Тайм-аут в секундах для ожидания работы с службой доп. данных.
	    // Записанный сюда 0 означает одну попытку без ожидания.
		// Записанный сюда -1 означает ожидание доп. данных без ограничения по времени.
	    public CustomDataServiceWaitComponent(IOperationService operationService, ILogger log, Guid terminalId, int waitTimeout)
	    {
			// Only -1 has a meaning below zero, so anything smaller is rejected before any field
			// is set.
			if (waitTimeout < -1)
				throw new ArgumentOutOfRangeException(nameof(waitTimeout));

			this.log = log ?? throw new ArgumentNullException(nameof(log));
		    this.terminalId = terminalId;
		    // -1 becomes TimeSpan.MaxValue, so the elapsed-time check in the retry loop never ends
		    // it. 0 becomes TimeSpan.Zero, and the do-while loop still makes one try.
		    this.waitTimeout = waitTimeout == -1
			    ? TimeSpan.MaxValue
			    : TimeSpan.FromSeconds(waitTimeout);
		    this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));

		    WaitCustomDataServiceInpMsg waitCustomDataServiceInpMsg = new WaitCustomDataServiceInpMsg(this);
		    Messages.Add(waitCustomDataServiceInpMsg);

		    CustomDataServiceWaitIsOverOutMsg customDataServiceWaitIsOverOutMsg = new CustomDataServiceWaitIsOverOutMsg(this);
		    Messages.Add(customDataServiceWaitIsOverOutMsg);
	    }

	    public override void InitComponent()
				    {
					    state = States.WaitingInputMessageFromController;
					    }

	    /// <summary>
	    /// Input is accepted when idle or after a finished wait, and refused only while a wait is
	    /// running.
	    /// </summary>
	    public bool InputMessageCondition()
				    {
					    bool res;
					    switch (state)
						{
			    case States.WaitingInputMessageFromController:
			    case States.WaitingIsOver:
				    res = true;
				    break;
			    default:
				    res = false;
				    break;
		    }

					    return res;
				    }

	    public void WaitAction()
				    {
					    state = States.WaitingInProgress;

			try
			{
					log.Trace(
					"Waiting for Custom Data Service to start. Timeout: {@TimeOut} ms.",
					waitTimeout.TotalSeconds);

				// Blocks the calling thread for the whole retry loop, including the one-second
				// sleeps after failed tries.
				IsAvailable = WaitAllCustomData(waitTimeout, out var allData);

				log.Debug("Custom Data Service IsAvailable: {@WaitResult}", IsAvailable);

					if (IsAvailable)
					{
						UpdateOwnData(allData);
					}
					}
					catch (Exception ex)
					{
						log.Warn(ex);
						IsAvailable = false;
					}
					finally
					{
						// Runs even after an exception, so the output message condition becomes
						// true and a result with IsAvailable false is still published.
						state = States.WaitingIsOver;
					}
				}

	    /// <summary>
	    /// Цикличное ожидание готовности службы дополнительных данных.
	    /// </summary>
	    /// <param name="timeout">Время ожидания готовности службы дополнительных данных.</param>
	    /// <param name="allData">Все дополнительные данные</param>
	    /// <returns>True, если служба доступна. Иначе - False.</returns>
	    private bool WaitAllCustomData(TimeSpan timeout, out IDictionary<string, string> allData)
	    {
		    bool isAvailable = false;
		    int howManyTries = 0;

		    allData = null;

		    Stopwatch stopwatch = Stopwatch.StartNew();

		    // The loop body runs before the time check. With a 0 s timeout, a failing first try
		    // sleeps 1 s, the check finds 1000 ms not below 0 ms, and the loop ends after that
		    // single try.
		    do
		    {
				try
				{
				    howManyTries++;

				    // The current timestamp makes each try write a different value under the same
				    // key.
				    string testCustomDataServiceValue = $"{TestCustomDataServiceValue} {DateTime.Now:O}";

				    log.Trace(
					    "Try to add custom data: {@Data} by key: {@Key}, tries: {@Tries}.",
					    testCustomDataServiceValue,
					    TestCustomDataServiceKey,
					    howManyTries);

					CustomData.AddOrUpdateCustomDataWithException(
									operationService,
									TestCustomDataServiceKey,
									testCustomDataServiceValue);

				    // This runs only if the write above did not throw, so allData stays null
				    // unless the service accepted the test entry.
				    allData = operationService.GetAllCustomData();

				    log.Debug("Custom Data Service is available! Data: {@Data}", allData);

				    isAvailable = true;
				}
				catch (ExternalOperationFailedException ex)
				{
					log.Warn(ex);
					// The time check comes after this sleep. With a 3 s timeout and quick
					// failures, tries happen at about 0, 1 and 2 s, and the loop stops after the
					// third try's sleep.
					Thread.Sleep(TimeSpan.FromSeconds(TriesDelayInSeconds));
				}
				catch (Exception ex)
				{
					log.Error(ex);
					Thread.Sleep(TimeSpan.FromSeconds(TriesDelayInSeconds));
				}
		    }
		    while (!isAvailable && stopwatch.ElapsedMilliseconds < timeout.TotalMilliseconds);

			if(!isAvailable)
				log.Error("The custom data service is not available during the timeout period.");
			return isAvailable;
	    }

		private void UpdateOwnData(IDictionary<string, string> allData)
				    {
			// The "D" format is the hyphenated 36-character GUID text. Any key containing it,
			// anywhere in the key, is rewritten with its own current value.
			foreach (var customDataValue in allData.Where(a => a.Key.Contains(terminalId.ToString("D"))))
						    {
							    log.Trace("Try to rewrite: {@CustomDataValue}", customDataValue);

							    operationService.AddOrUpdateCustomData(customDataValue.Key, customDataValue.Value);
						    }
				    log.Debug("All custom data was rewrited!");
				    }

	    /// <summary>
	    /// Makes the output message fire once WaitAction has set the wait-over state.
	    /// </summary>
	    public bool WaitIsOverOutMsgCondition()
	    {
		    return state == States.WaitingIsOver;
	    }

	    /// <summary>
	    /// Resetting the state stops the output message from firing again until another wait
	    /// finishes.
	    /// </summary>
	    public void AfterWaitIsOverAction()
	    {
		    state = States.WaitingInputMessageFromController;
	    }

	    private enum States
	    {
		    WaitingInputMessageFromController,

		    WaitingInProgress,

		    WaitingIsOver
	    }
    }

    /// <summary>
    /// Write copies the component's IsAvailable into the result data. Work then resets the
    /// component so it can take new input.
    /// </summary>
    public class CustomDataServiceWaitIsOverOutMsg : ComponentBase.OutputMessage
		    {
			    public CustomDataServiceWaitIsOverOutMsg(ComponentBase.Component component)
				    : base(component)
			    {
				    Data = new CustomDataServiceWaitResultData();
			    }
			    
			    public override bool CalculateCondition()
		    {
			    return ((CustomDataServiceWaitComponent)Component).WaitIsOverOutMsgCondition();
		    }

		    public override void Write()
		    {
			    ((CustomDataServiceWaitResultData)Data).IsInitializedSuccess = ((CustomDataServiceWaitComponent)Component).IsAvailable;
		    }

		    public override void Work()
		    {
			    ((CustomDataServiceWaitComponent)Component).AfterWaitIsOverAction();
		    }
	    }

	    /// <summary>
	    /// Its condition comes from InputMessageCondition. Its Work runs the whole blocking wait
	    /// synchronously.
	    /// </summary>
	    public class WaitCustomDataServiceInpMsg : ComponentBase.InputMessage
		    {
			    public WaitCustomDataServiceInpMsg(ComponentBase.Component component)
				    : base(component)
			    {
				    Data = new WaitCustomDataServiceData();
			    }
			    
			    public override bool CalculateCondition()
		    {
			    return ((CustomDataServiceWaitComponent)Component).InputMessageCondition();
		    }

		    public override void Work()
		    {
			    ((CustomDataServiceWaitComponent)Component).WaitAction();
		    }
	    }
    }
