/*
 * Prints a fiscal receipt for an order after making sure the order holds a payment of the
 * requested type. It rejects orders already fiscalized before payment. If the needed payment is
 * missing, it replaces the order's new payments and virtual cash with one payment of that type for
 * the full result sum. It then checks the cash register status and refuses to print when the shift
 * is exceeded, returning a UI-visible error. Concurrency exceptions are rethrown. Payment failures
 * are logged to monitoring and shown in the UI. Other errors become a plain error result.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using PaymentTypes = Brarovo.Front.Api.TordeNo.Common.Enums.PaymentTypes;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик печати фискального чека
	/// </summary>
	public class PrintFiscalReceiptHandler : IPluginCommandHandler
	{
		/// <summary>
		/// Cash register status value that the handler treats as an exceeded shift; a development
		/// setting can force it.
		/// </summary>
		private const int ExceededCashRegisterStatus = 2;

		private readonly CashierService cashierService;
		private readonly ILogger logger;
		private readonly PaymentService paymentService;
		private readonly Settings settings;

		public PrintFiscalReceiptHandler(
			PaymentService paymentService,
			ILogger logger,
			CashierService cashierService,
			Settings settings)
		{
			this.paymentService = paymentService ?? throw new ArgumentNullException(nameof(paymentService));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var arguments = CreateCommand(serializedCommandWithArguments);
			var result = new CommandResult("PrintFiscalReceipt");

			// The order and credentials are fetched before the try block, so failures here
			// propagate instead of becoming an error result.
			var order = ctx.ScopedOperationService.GetOrderById(arguments.OrderId.Value);
			var credentials = cashierService.GetRegisteredCashierCredentials();
			try
			{
				if (order.IsFiscalizedBeforePayment)
				{
					result.Error("Данный заказ был ранее фискализирован.");
					return result;
				}

				// When the order lacks the payment needed for this type and sum, its new payment
				// items and virtual cash are removed. A single payment of the requested type for
				// order.ResultSum is then added in a separate edit session, which is submitted
				// only if it recorded changes.
				if (!paymentService.IsOrderContainNeedPaymentForPrint(
					order.Payments,
					arguments.PaymentType,
					order.ResultSum))
				{
					var editSession = ctx.ScopedOperationService.CreateEditSession();

					// Deletion runs only when the order has payments, so an order with none just
					// receives the new payment.
					if (order.Payments.Any())
					{
						paymentService.DeleteAllNewPaymentItems(editSession, order);
						paymentService.DeleteVirtualCash(editSession, order);
					}

					paymentService.AddPayment(editSession, order, arguments.PaymentType, order.ResultSum);

					if (editSession.HasChanges)
					{
						ctx.ScopedOperationService.SubmitChanges(editSession, credentials);
					}
				}

				// Если кассовая смена была превышена, то об этом фронт должен сообщить кассиру и не отправлять в фискализатор, а вернуть ошибку
				var cashRegisterStatus = ctx.ScopedOperationService.TryGetCashRegisterStatus(credentials, logger);
				// Development switch: overrides the real status with the exceeded value to test
				// the refusal path without a real shift overrun.
				if (settings.DevParams.CashRegisterExceededStatusEnabled)
				{
					logger.Warn("Launched simulates exceeding the shift time on a cash register!");
					cashRegisterStatus = ExceededCashRegisterStatus;
				}
				if (cashRegisterStatus == ExceededCashRegisterStatus)
				{
					logger.Warn("Cash register has been exceeded.");
					var errorMessage = InternalMessage.PaymentErrorCashShiftExceeded;
					result.Error(errorMessage, needShowInUi: true);
					return result;
				}

				// Printing is reached only after the payment is in place and the shift is not
				// exceeded; the optional additional data is passed through unchanged.
				paymentService.PrintFiscalReceipt(ctx.ScopedOperationService, arguments.OrderId, arguments.AdditionalData);
				result.Ok();
			}
			catch (Exception e)
			{
				logger.Error(e);
				// EntityAlreadyInUseException and EntityModifiedException are logged and rethrown
				// unchanged rather than converted into an error result.
				if (e is EntityAlreadyInUseException || e is EntityModifiedException)
				{
					throw;
				}

				switch (e)
				{
					// For payment failures the exception details, not its message, are shown in
					// the UI, and the failure is also sent to the monitoring logger with the
					// order.
					case PaymentActionFailedException paymentFailedException:
						logger.Warn("PaymentException details: {@PaymentErrorDetails}", paymentFailedException.Details);
						CalvaraMonitoringLogger.LogPaymentError(paymentFailedException, order);
						result.Error(paymentFailedException.Details, needShowInUi: true);
						break;
					default:
						result.Error(e.Message);
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Format: PrintFiscalReceipt commandNum orderId paymentType [additionalData]. The payment
		/// type is parsed by Enum.Parse ignoring case, so letter case does not matter, and an
		/// unknown name throws.
		/// </summary>
		private static PrintFiscalReceipt CreateCommand(string command)
		{
			var commandList = command.Split(' ');
			var commandNumber = int.Parse(commandList[1]);
			var orderId = OrderId.CreateFromCommandArgument(commandList[2]);
			var paymentType = (PaymentTypes) Enum.Parse(typeof(PaymentTypes), commandList[3], true);

			string additionalData = null;

			// The fifth token is optional. A trailing space produces an empty fifth token, which
			// is stored as null just like a missing one.
			if (commandList.Length > 4)
			{
				if (!string.IsNullOrEmpty(commandList[4]))
				{
					additionalData = commandList[4];
				}
			}

			return new PrintFiscalReceipt(commandNumber, orderId, paymentType, additionalData);
		}
	}
}
