/*
 * Removes a modifier from an order item. It parses the order, item, modifier and amount from the
 * command text and applies the removal through the modifier service inside an edit session. The
 * context's created-products list is passed along too. The session is submitted with the
 * registered cashier's credentials only when the caller has no session open and the removal
 * actually changed something.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class RemoveModifierHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly OrderItemModifierService orderItemModifierService;

        public RemoveModifierHandler(CashierService cashierService, OrderItemModifierService orderItemModifierService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderItemModifierService = orderItemModifierService ??
                                            throw new ArgumentNullException(nameof(orderItemModifierService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(RemoveModifier));

            // A global edit session held by the context is reused when present, so this change
            // joins it. Otherwise a separate session is created for this command alone.
            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            orderItemModifierService.RemoveModifier(
                editSession,
                command.OrderId,
                ctx.CreatedProductsList,
                command.OrderItemId,
                command.ModifierNumber,
                command.Amount
            );

            var cashier = cashierService.GetRegisteredCashierCredentials();
            // When the caller has opened a session, the changes stay in the shared session
            // unsubmitted. A session without changes is not submitted either.
            if (!ctx.SessionOpened && editSession.HasChanges)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, cashier);
            }

            result.Ok();

            return result;
        }

        private static RemoveModifier CreateCommand(string command)
        {
            var parameters = command.Split(' ');
            var number = int.Parse(parameters[1]);
            var orderId = OrderId.CreateFromCommandArgument(parameters[2]);
            // Token 3 is skipped. Token 4 is the order item id, token 5 the modifier text passed
            // on unparsed, and token 6 the amount, so "Cmd 1 o x i m 2" asks to remove amount 2.
            // Non-numeric tokens 1 or 6 throw FormatException.
            var orderItemId = OrderItemId.CreateFromCommandArgument(parameters[4]);
            var modifierItemIdData = parameters[5];
            var amount = int.Parse(parameters[6]);
            return new RemoveModifier(number, orderId, orderItemId, modifierItemIdData,
                amount);
        }
    }
}
