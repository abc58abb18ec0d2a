/*
 * Pays an order in full with one named payment type. The order's existing payment items are
 * removed, a single item for the whole ResultSum is added and submitted in its own session, and
 * then PaymentService tries to pay if the cash register reports status 1. Status 2, status 0 and
 * any other value each fail with their own message, and a development setting can force status 2.
 * On success the result carries an XML AddTenderCommandResult with the paid amount in hundredths,
 * and on failure an error.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using Entities.Exceptions;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Newtonsoft.Json;
using NLog;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	public class AddNonFiscalTenderHandler : IPluginCommandHandler
	{
		private readonly CashierService cashierService;
		private readonly ILogger logger;
		private readonly PaymentService paymentService;
		private readonly Settings settings;

		public AddNonFiscalTenderHandler(
			CashierService cashierService,
			Settings settings,
			ILogger logger,
			PaymentService paymentService)
		{
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.paymentService = paymentService ?? throw new ArgumentNullException(nameof(paymentService));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);
			var commandResult = new CommandResult(nameof(AddNonFiscalTender));

			var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
			var credentials = cashierService.GetRegisteredCashierCredentials();
			// A new session is always made here, ignoring any global session, and it is submitted
			// whatever ctx.SessionOpened says.
			var editSession = ctx.ScopedOperationService.CreateEditSession();
			var paymentTypes = ctx.ScopedOperationService.GetPaymentTypes();
			logger.TraceArgument("Payments", paymentTypes);
			// Payment types are matched by exact, case-sensitive name, and a missing name throws a
			// configuration exception instead of returning an error result.
			var paymentType = paymentTypes.FirstOrDefault(x => x.Name == command.PaymentTypeName);
			if (paymentType == null)
			{
				throw new CalvaraConfigurationException("Could not found payment with name: " + command.PaymentTypeName);
			}

			// The sum is read before the old payments are deleted, and the same value is used for
			// the new payment item and for the reported Paid amount.
			var amount = order.ResultSum;

			foreach (var paymentItem in order.Payments)
			{
				editSession.DeletePaymentItem(paymentItem, order);
			}

			editSession.AddPaymentItem(amount, null, paymentType, order, null);
			if (editSession.HasChanges)
			{
				ctx.ScopedOperationService.SubmitChanges(editSession, credentials);
			}

			var cashRegisterStatus = ctx.ScopedOperationService.TryGetCashRegisterStatus(credentials, logger);

			// The development flag replaces the status read from the register, so the
			// shift-exceeded path can be run against an open register.
			if (settings.DevParams.CashRegisterExceededStatusEnabled)
			{
				logger.Warn("Launched simulates exceeding the shift time on a cash register!");
				cashRegisterStatus = 2;
			}

			PayOrderStatus status;
			string errorMessage;
			if (cashRegisterStatus == 1)
			{
				logger.Trace("Try call TryPayOrder.");
                // The order is read again after SubmitChanges, so TryPayOrder works on the state
                // that holds the replacement payment rather than on the object loaded at the
                // start.
                order = ctx.ScopedOperationService.GetOrderById(order.Id);
				status = paymentService.TryPayOrder(ctx.ScopedOperationService, order, credentials, out errorMessage);
			}
			else if (cashRegisterStatus == 2)
			{
				status = PayOrderStatus.Failed;
				logger.Error("Cash register has been exceeded.");
				errorMessage = InternalMessage.PaymentErrorCashShiftExceeded;
			}
			else if (cashRegisterStatus == 0)
			{
				status = PayOrderStatus.Failed;
				logger.Error("Cash register was closed.");
				errorMessage = InternalMessage.PaymentErrorCashSessionClosed;
			}
			else
			{
				status = PayOrderStatus.Failed;
				logger.Warn("Cash register not initialized.");
				errorMessage = InternalMessage.PaymentErrorFiscalPrinterUnavailable;
			}

			// Multiplying by 100 and casting to int truncates, so a sum of 12.345 gives Paid 1234.
			var paymentResult = new AddTenderCommandResult
			{
				Paid = (int)(amount * 100),
				Change = 0,
				NonFiscalReceiptPrintedError = false
			};
			switch (status)
			{
				case PayOrderStatus.PaidSuccess:
				case PayOrderStatus.PaidSuccessButNotPrintedNonFiscalReceipt:
					// Both success statuses give Ok, and the flag only records that the non-fiscal
					// receipt was not printed.
					paymentResult.NonFiscalReceiptPrintedError = status == PayOrderStatus.PaidSuccessButNotPrintedNonFiscalReceipt;
					commandResult.Ok(XmlSerializerHelper.Serialize(paymentResult));
					break;
				case PayOrderStatus.Failed:
					// The message comes from whichever status branch set Failed, and it is passed
					// with the second Error argument set to true.
					commandResult.Error(errorMessage, true);
					break;
			}
			return commandResult;
		}

		private static AddNonFiscalTender CreateCommand(string command)
		{
			var split = command.Split(' ');
			var index = int.Parse(split[1]);
			var orderId = OrderId.CreateFromCommandArgument(split[2]);
			// The payment type name is every token from position 3 joined back with single spaces,
			// so "X 1 id Bank Card" gives "Bank Card". Empty tokens from repeated spaces are
			// joined back too, which keeps the original spacing.
			var paymentTypeName = string.Join(" ", split.Skip(3));
			return new AddNonFiscalTender(index, orderId, paymentTypeName);
		}
	}
}
