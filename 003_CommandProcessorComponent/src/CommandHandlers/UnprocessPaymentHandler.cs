/*
 * Undoes the payment of an order and clears its pending payment items.
 * PaymentService.TryUnprocessPayment does the reversal. Only on success does the handler reload
 * the order and delete its new payment items and virtual cash inside an edit session. When the
 * context already has a session open, the changes go into that shared session and stay
 * unsubmitted. Otherwise a fresh session is created and submitted here with the cashier's
 * credentials. No exceptions are caught.
 */
using System;

using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;

using InterComponentContracts.Commands;
using InterComponentContracts.Dto;

using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;

namespace CommandProcessorComponent.CommandHandlers
{
    /// <summary>
    /// Отменяет оплату этого заказа
    /// </summary>
    public class UnprocessPaymentHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly PaymentService paymentService;

        public UnprocessPaymentHandler(CashierService cashierService, PaymentService paymentService)
        {

            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.paymentService = paymentService ?? throw new ArgumentNullException(nameof(paymentService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);
            var commandResult = new CommandResult(nameof(UnprocessPayment));

            var credentialsAndUser = cashierService.GetRegisteredCashierCredentials();

            if (paymentService.TryUnprocessPayment(ctx.ScopedOperationService, command.OrderId, credentialsAndUser, out var errorMessage))
            {
                // The same SessionOpened flag decides both which session to use and whether to
                // submit it below, so a new session is always submitted and the shared one never
                // is.
                var editSession = ctx.SessionOpened ? ctx.GlobalEditSession : ctx.ScopedOperationService.CreateEditSession();
                // The order is read after the payment was unprocessed, so the deletions work on
                // its current state.
                var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
                paymentService.DeleteAllNewPaymentItems(editSession, order);
                paymentService.DeleteVirtualCash(editSession, order);
                
                if (!ctx.SessionOpened)
                {
                    ctx.ScopedOperationService.SubmitChanges(editSession, credentialsAndUser);
                }
                commandResult.Ok("Оплата успешно отменена. Для оплаты заказа выберите требуемый способ оплаты");
            }
            else
            {
                // On failure nothing is deleted and the service's message is returned.
                commandResult.Error(errorMessage, true);
            }

            return commandResult;
        }

        private static UnprocessPayment CreateCommand(string serializedCommandWithArguments)
        {
            var args = serializedCommandWithArguments.Split(' ');
            return new UnprocessPayment(int.Parse(args[1]), OrderId.CreateFromCommandArgument(args[2]));
        }
    }
}
