/*
 * Runs batches of tab-separated commands from the block through a small state machine and hands
 * back an XML-serialized result. The constructor registers four messages, and each public
 * Condition method checks the state its matching Action expects. Initialization moves WaitForInit
 * through Initializing to Initialized, AfterInitAction then opens WaitForCall,
 * InputCallModelAction processes InputCommands and sets SendCallResult, and OutputCallResultAction
 * returns to WaitForCall. ProcessCommands replays the whole batch inside a continuous operation
 * while a command asks for synchronization, ExecuteCommand maps handler exceptions to error
 * results, and HandleException classifies any other exception text. InputCommands must be set
 * before the input call action runs, and OutputCommandResult holds its reply afterwards.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ComponentBase;
using Entities.Exceptions;
using InterComponentContracts.Dto;
using InterComponentContracts.Models;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using CashConfiguration = Entities.Models.CashConfiguration;

namespace CommandProcessorComponent
{
	public class CommandProcessorComponent : Component
	{
		private readonly ILogger logger;
		private readonly CashierService cashierService;
		private readonly CashSumService cashSumService;
		private readonly CashConfiguration configuration;
		private readonly IOperationService operationService;
		private readonly PrinterService printerService;
		private readonly Settings settings;
		/// <summary>
		/// Its BadOperationService points at the scoped operation service only while a batch
		/// attempt runs and is cleared after each attempt.
		/// </summary>
		private readonly SharedOperationService sharedOperationService;
		private readonly CommandHandlerProvider commandHandlerProvider;

		// Поле, хранящее текущее состояние компонента.
		private States componentState;

		/// <summary>
		/// Флаг, сигнализирует о том, что результат выполнения команды нужно отправить в блок после инициализации.
		/// </summary>
		private bool sendCallResultAfterInit;

		/// <summary>
		/// The process and the stopwatch only time a batch and the process CPU time it uses, for
		/// the debug log.
		/// </summary>
		private readonly Process process = Process.GetCurrentProcess();
		private readonly Stopwatch sw = new Stopwatch();

		/// <summary>
		/// Перечень команд от блока.
		/// </summary>
		public string InputCommands { private get; set; } = string.Empty;

		/// <summary>
		/// Результат выполнения команд.
		/// </summary>
		public string OutputCommandResult { get; private set; } = string.Empty;

		/// <summary>
		/// Rejects null for every dependency, then registers the input-call, output-result, init
		/// and init-over messages with the base component; the state itself is set only by
		/// InitComponent.
		/// </summary>
		public CommandProcessorComponent(IOperationService operationService, ILogger logger, Settings settings, CashConfiguration configuration, CashierService cashierService, PrinterService printerService, CashSumService cashSumService, SharedOperationService sharedOperationService, CommandHandlerProvider commandHandlerProvider)
		{
			this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
			this.cashSumService = cashSumService ?? throw new ArgumentNullException(nameof(cashSumService));
			this.sharedOperationService = sharedOperationService ?? throw new ArgumentNullException(nameof(sharedOperationService));
			this.commandHandlerProvider = commandHandlerProvider ?? throw new ArgumentNullException(nameof(commandHandlerProvider));

			// Создание сообщений.
			var inputCallModelMessage = new Messages.InputCallModelMessage( this );
			this.Messages.Add( inputCallModelMessage );

			var outputCallResultMessage = new Messages.OutputCallResultMessage( this );
			this.Messages.Add( outputCallResultMessage );

			// Сообщения инициализации компонента
			var initCommandProcessorMsg = new Messages.InitCommandProcessorInpMsg( this );
			this.Messages.Add( initCommandProcessorMsg );

			var commandProcessorInitIsOverOutMsg = new Messages.CommandProcessorInitIsOverOutMsg( this );
			this.Messages.Add( commandProcessorInitIsOverOutMsg );

			this.sendCallResultAfterInit = false;
		}

		/// <summary>
		/// Перечисление зарезервированных ТС компонента.
		/// </summary>
		private enum States
		{
			/// <summary>
			/// Ожидает сообщение от блока для проведения инициализации.
			/// </summary>
			WaitForInit = 0,
			/// <summary>
			/// Идет инициализация.
			/// </summary>
			Initializing = 1,
			/// <summary>
			/// Инициализация выполнена, ожидает отправки результата.
			/// </summary>
			Initialized = 2,
			/// <summary>
			/// Ожидает входящие команды на обработку.
			/// </summary>
			WaitForCall = 3,
			/// <summary>
			/// Ожидает, когда сообщение с результатом обработки отправится в блок.
			/// </summary>
			SendCallResult = 4,
		}

		/// <summary>
		/// Свойство, с помощью которого происходит воздействие на перечисление состояний.
		/// </summary>
		private States ComponentState
		{
			get => componentState;
			// Every state change goes through this setter, so each transition is traced in the
			// log.
			set
			{
				logger.Trace("New component state: {0}", value);
				componentState = value;
			}
		}

		/// <summary>
		/// Была ли успешной проведена инициализация компонента.
		/// </summary>
		public bool IsDependencyInitializedSuccess { get; private set; }

		/// <summary>
		/// Основной вход компонента. Используется для задачи начального состояния компонента.
		/// </summary>
		public override void InitComponent() => ComponentState = States.WaitForInit;

		/// <summary>
		/// Условия, необходимые для выполнения действия при обработке сообщения IInputCallMessage.
		/// </summary>
		public bool InputCallModelCondition() => ComponentState == States.WaitForCall || ComponentState == States.SendCallResult;

		/// <summary>
		/// Действие выполняемое при обработке сообщения InputCallModelInpMsg.
		/// </summary>
		public void InputCallModelAction()
		{
			logger.Trace( "Компонент получил команду на обработку. Начало обработки." );
			InterComponentContracts.Dto.CommandResult commandResult = null;
			// A new call that arrives after AfterInitAction restored SendCallResult will overwrite
			// the pending result, so the restore flag is dropped.
			if( sendCallResultAfterInit )
			{
				sendCallResultAfterInit = false;
				logger.Debug( "Сбросили флаг необходимости посылки результата после инициализации." );
			}
			try
			{
				sw.Restart();
				logger.Debug( "Received commands from BL: {@ReceivedCommands}.", InputCommands );
				// CPU time is sampled around the batch; if the start sample fails it is 0, and the
				// logged figure becomes the whole process total.
				var processTimeStart = GetTotalProcessorTime();
				// Обработка команд.
				OutputCommandResult = ProcessCommands(InputCommands);
				sw.Stop();
				var processTimeEnd = GetTotalProcessorTime();
				logger.Debug( "Commands execution: {0} ms, process time: {1} ms.", sw.ElapsedMilliseconds.ToString(), ( (int)( processTimeEnd - processTimeStart ) ).ToString() );
			}
			catch( Exception ex )
			{
				// Any exception escaping ProcessCommands becomes a serialized error result named
				// Unknown, hidden from the UI, so the block still receives a reply.
				var errorMsg = "A critical error occurred while processing commands by CommandProcessorComponent.";
				logger.Error( ex, errorMsg );
				commandResult = new InterComponentContracts.Dto.CommandResult( commandName: "Unknown" );
				commandResult.Error( errorMessage: errorMsg, needShowInUi: false );
				OutputCommandResult = XmlSerializerHelper.Serialize( commandResult );
			}
			logger.Trace( "Компонент завершил обработку команды, ожидаем отправку результата." );
			// Set on success and failure alike, so OutputCallResultCondition becomes true while
			// InputCallModelCondition stays true.
			ComponentState = States.SendCallResult;
		}

		/// <summary>
		/// Условия, необходимые для выполнения действия при обработке сообщения IOutputCallResultMessage
		/// Определяет условия перехода к выполнению OutputCallResultAction.
		/// </summary>
		public bool OutputCallResultCondition() => ComponentState == States.SendCallResult;

		/// <summary>
		/// Действие выполняемое при обработке сообщения IOutputCallResultMessage.
		/// </summary>
		public void OutputCallResultAction()
		{
			logger.Trace("Результат выполнения команды передан в обработку.");
			// Back to idle; nothing is cleared, so OutputCommandResult keeps its last value.
			ComponentState = States.WaitForCall;
		}

		/// <summary>
		/// Обработка пришедших команд с учетом указанного количества попыток.
		/// </summary>
		private string ProcessCommands(string command)
		{
			// This tuple receives ExecuteCommand's result by position, so
			// needNextCommandExecuteTry carries the handler's synchronization request;
			// commandResult stays null if no command executes.
			var result = ( commandResult: (InterComponentContracts.Dto.CommandResult)null, needNextCommandExecuteTry: false );
			var commandAttemptSuccessful = false;
			var commandExecuteTry = 0;

			// Example with CommandExecuteTries = 3 and every attempt asking for synchronization:
			// attempts 1 to 3 each log a warning and sleep one second, then the loop ends and the
			// last error result is returned. With a setting of 0 or less, no attempt runs and the
			// null result is serialized.
			while (commandExecuteTry < settings.PluginSettings.CommandExecuteTries && !commandAttemptSuccessful)
			{
				commandExecuteTry++;
				// Each attempt runs the batch from its first command, inside one continuous
				// operation with its own scoped service and a fresh execution context, so commands
				// before the one that asked for synchronization run again.
				this.operationService.ExecuteContinuousOperation(
					(scopedOperationService) =>
					{
						try
						{
							// Exposes the scoped service through the shared service while handlers
							// run; the finally block clears it even when a command throws.
							this.sharedOperationService.BadOperationService = scopedOperationService;
							// Commands are tab-separated: "A x\tB" yields two entries, and an
							// empty input yields one empty entry, which ExecuteCommand reports as
							// an error.
							var commandList = command.Split('\t').ToList();
							var commandExecutionContext = CommandExecutionContext.Create( scopedOperationService, commandList );
							var commandIndex = 0;
							var isNeedBreak = false;
							while( commandIndex < commandList.Count && !isNeedBreak )
							{
								// Пропуск обработки JoinSessions.
								if( commandList[ commandIndex ].StartsWith( "JoinSessions" ) )
								{
									// Entries starting with JoinSessions get no handler and never
									// affect the result.
									commandIndex++;
									continue;
								}
								result = ExecuteCommand( commandList[ commandIndex ], commandExecutionContext );

								if( result.commandResult.CommandResultType == CommandResultTypes.Error )
								{
									// If a session is open when a command fails, the error result
									// is renamed StopEditSession; either way the rest of the batch
									// is not executed.
									if( commandExecutionContext.SessionOpened )
									{
										result.commandResult.CommandName = "StopEditSession";
									}
									isNeedBreak = true;
								}
								else if( result.needNextCommandExecuteTry )
								{
									// Stops this attempt so the outer loop can wait and replay the
									// batch.
									isNeedBreak = true;
								}
								else
								{
									commandIndex++;
								}
							}
						}
						finally
						{
							this.sharedOperationService.BadOperationService = null;
						}
					});

				// Any outcome other than a synchronization request, including an error result,
				// ends the retries.
				if (!result.needNextCommandExecuteTry)
				{
					commandAttemptSuccessful = true;
				}
				else
				{
					logger.Warn("Command attempt failed. Tries {0} of {1}.", commandExecuteTry.ToString(),
						settings.PluginSettings.CommandExecuteTries.ToString());
					// The one-second pause is also taken after the final attempt.
					Thread.Sleep(TimeSpan.FromSeconds(1.0));
				}
			}

			// Only the result of the last executed command is returned.
			return XmlSerializerHelper.Serialize(result.commandResult);
		}

		/// <summary>
		/// Обработка единственной команды.
		/// </summary>
		/// <param name="commandWithArguments">Команда с опциональными аргументами.</param>
		/// <param name="commandExecutionContext">Вспомогательная информация для выполнения комманд.</param>
		/// <returns>Кортеж с результатом выполнения команды и флагом необходимости синхронизации.
		/// Если синхронизация необходима - обработка команд прерывается, чтобы заработал Continuous Operation.</returns>
		private (InterComponentContracts.Dto.CommandResult commandResult, bool needSynchronizationToRepeatCommand) ExecuteCommand( string commandWithArguments,
			CommandExecutionContext commandExecutionContext )
		{
			var isSynchronizationRequired = false;
			logger.Info("Command to execute: {@Command}", commandWithArguments);
			// Blank entries, such as the one between two adjacent tabs, return an Unknown error
			// without a retry.
			if( string.IsNullOrWhiteSpace( commandWithArguments ) )
			{
				var errorMsg = $"Command {commandWithArguments} is empty or white space.";
				logger.Warn( errorMsg, commandWithArguments );
				var errorResult = new InterComponentContracts.Dto.CommandResult( commandName: "Unknown" );
				errorResult.Error( errorMessage: errorMsg, needShowInUi: false );

				return ( commandResult: errorResult, needSynchronizationToRepeatCommand: false );
			}
			// The name is the text before the first space: "AddItem 5 2" gives "AddItem".
			var commandName = GetOperationName( commandWithArguments );
			// Created before the handler runs, so each catch branch attaches its error to a result
			// that already carries the command name.
			var resultStruct = new InterComponentContracts.Dto.CommandResult(commandName);
			try
			{				
				resultStruct = commandHandlerProvider.GetHandler(commandName).Handle( commandExecutionContext, commandWithArguments );
			}
			catch( EntityAlreadyInUseException ex ) //Этот заказ сейчас печатается или редактируется на другой кассе
			{
				// On a non-main terminal with no link to the main one a retry cannot help, so a
				// visible no-connection error is returned; otherwise the conflict counts as
				// transient and the batch is replayed.
				if( !configuration.IsMainCashTerminal && !operationService.IsConnectedToMainTerminal() )
				{
					logger.Warn( "The main terminal is unavailable." );
					resultStruct.Error( InternalMessage.NoConnectionToMainTerminal, true );
				}
					
				else
				{
					isSynchronizationRequired = true;
					resultStruct.Error( ex.Message, false );
				}
					
				logger.Warn( ex );
			}
			catch( EntityModifiedException ex ) //Этот заказ сейчас изменяется на другой кассе
			{
				logger.Warn( ex );
				// A conflicting modification also counts as transient and triggers a replay.
				isSynchronizationRequired = true;
				resultStruct.Error( ex.Message, false );
			}
			catch( ExternalOperationFailedException ex )
			{
				logger.Warn( ex );
				// Failed external operations are shown to the user as a lost connection to the
				// main terminal, with no retry.
				resultStruct.Error( InternalMessage.NoConnectionToMainTerminal, true );
			}
			catch( CafeSessionException ex )
			{
				logger.Warn( ex );
				// Session errors get the contact-support text appended and are shown in the UI.
				resultStruct.Error( $"{ex.Message}\n{InternalMessage.ContactTechnicalSupport}", true );
			}
			catch( BusinessValidationException ex )
			{
				logger.Warn( ex );
				// Validation failures decide their own UI visibility.
				resultStruct.Error( ex.Message, ex.IsNeedToShowInUi );
			}
			catch( Exception ex )
			{
				// Any other exception, including one thrown while resolving the handler, is
				// classified by HandleException.
				this.HandleException( ex, resultStruct );
			}
			return ( commandResult: resultStruct, needSynchronizationToRepeatCommand: isSynchronizationRequired );
		}

		/// <summary>
		/// Checks the message in a fixed order: the configured stop-list product text, then the
		/// stop-list modifier text, then a localized lookup. Only a localized hit is shown in the
		/// UI; otherwise the raw message is stored with UI display off.
		/// </summary>
		private void HandleException(Exception ex, InterComponentContracts.Dto.CommandResult commandResult)
		{
			if (ex.Message.Contains(this.settings.Exceptions.IikoExceptionTextStopListProduct))
			{
				this.logger.Error(ex, "The product is on the stop list.");
				commandResult.Error(InternalMessage.ProductInStopListSaleImpossible, false);
			}
			else if (ex.Message.Contains(this.settings.Exceptions.IikoExceptionTextStopListModifier))
			{
				this.logger.Error(ex, "The modifier is on the stop list.");
				commandResult.Error(InternalMessage.IngredientsInStopListSaleImpossible, false);
			}
			else if (ex.Message != null &&
					 ExceptionMessageProvider.TryGetLocalizedString(ex.Message, out var str))
			{
				this.logger.Info("Was found localized external error message: {@Message}", str);
				commandResult.Error(str, true);
			}
			else
			{
				this.logger.Error(ex);
				commandResult.Error(ex.Message, false);
			}
		}

		private string GetOperationName(string command)
		{
			// A leading space yields an empty name.
			var index = command.IndexOf(' ');
			if (index == -1)
			{
				return command;
			}
			return command.Substring(0, index);
		}

		#region PerformanceTest

		/// <summary>
		/// Returns 0 when the process time cannot be read, logging the exception as a warning.
		/// </summary>
		private double GetTotalProcessorTime()
		{
			var totalProcessorTime = 0.0;
			try
			{
				totalProcessorTime = process.TotalProcessorTime.TotalMilliseconds;
			}
			catch( Exception e )
			{
				logger.Warn( e );
			}
			return totalProcessorTime;
		}

		#endregion

		/// <summary>
		/// Условия, необходимые для выполнения действия при обработке сообщения InitCommandProcessorInpMsg.
		/// </summary>
		public bool InitCommandProcessorMsgCondition()
		{
			// Accepts every state except Initializing, so initialization can be requested again
			// even while a call result is pending.
			switch( ComponentState )
			{
				case States.WaitForInit:
				case States.Initialized:
				case States.WaitForCall:
				case States.SendCallResult: return true;
				default: return false;
			}
		}

		/// <summary>
		/// Действие выполняемое при обработке сообщения InitCommandProcessorInpMsg.
		/// </summary>
		public void InitDependency()
		{
			// Remembers that a result was still waiting to be sent, so AfterInitAction can return
			// to SendCallResult instead of WaitForCall.
			if( this.ComponentState == States.SendCallResult )
			{
				this.sendCallResultAfterInit = true;
				this.logger.Debug( "Устанавили флаг необходимости посылки результата после инициализации." );
			}
			this.ComponentState = States.Initializing;
			try
			{
				logger.Debug( "Initializing command processor..." );
				// Services are initialized in this order; an exception skips the rest and only
				// sets IsDependencyInitializedSuccess to false, without being rethrown.
				cashSumService.Initialize();
				cashierService.Initialize();
				printerService.Initialize();

				logger.Debug( "{0} dependency was init success.", nameof( CommandProcessorComponent ) );
				this.IsDependencyInitializedSuccess = true;
			}
			catch( Exception e )
			{
				logger.Error( e );
				this.IsDependencyInitializedSuccess = false;
			}
			finally
			{
				// Reached on success and failure, so the init-over message proceeds either way and
				// consumers must check IsDependencyInitializedSuccess.
				this.ComponentState = States.Initialized;
			}
		}

		/// <summary>
		/// Условия, необходимые для выполнения действия при обработке сообщения CommandProcessorInitIsOverOutMsg.
		/// </summary>
		public bool InitIsOverMsgCondition() => ComponentState == States.Initialized;

		/// <summary>
		/// Действие выполняемое при обработке сообщения CommandProcessorInitIsOverOutMsg.
		/// </summary>
		public void AfterInitAction()
		{
			// Without the flag the component goes idle; with it the interrupted result is offered
			// for sending again. The flag is cleared only by the next InputCallModelAction.
			if( !sendCallResultAfterInit )
			{
				this.ComponentState = States.WaitForCall;
				return;
			}
			this.ComponentState = States.SendCallResult;		
		}
	}
}
