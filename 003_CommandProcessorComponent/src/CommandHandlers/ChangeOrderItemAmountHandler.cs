/*
 * Changes the quantity of one product item in an order through OrderProductItemService, recording
 * any created products in the context's list. A flag in the command selects manager or cashier
 * credentials. The session is submitted with those credentials only when no shared session is open
 * and something changed.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ChangeOrderItemAmountHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        /// <summary>
        /// This service applies the amount change and updates CreatedProductsList; the handler only
        /// parses, picks credentials and submits.
        /// </summary>
        private readonly OrderProductItemService orderProductItemService;

        public ChangeOrderItemAmountHandler(CashierService cashierService, OrderProductItemService orderProductItemService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderProductItemService = orderProductItemService ?? throw new ArgumentNullException(nameof(orderProductItemService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var commandResult = new CommandResult(nameof(ChangeOrderItemAmount));

            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            orderProductItemService.ChangeOrderItemAmount(
                editSession,
                cmd.OrderId,
                cmd.OrderItemId,
                cmd.Amount,
                ctx.CreatedProductsList);

            // The AsManager flag, token 6, decides whose credentials sign the submit. When a
            // shared session is open, the credentials are computed but unused.
            var credentials = cmd.AsManager
                ? ManagerCredentialsWorker.GetManagerCredentials()
                : cashierService.GetRegisteredCashierCredentials();

            // Inside an opened shared session nothing is submitted here, and the owner of that
            // session must commit it.
            if (!ctx.SessionOpened && editSession.HasChanges)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, credentials);
            }

            commandResult.Ok();

            return commandResult;
        }

        /// <summary>
        /// Tokens: [1] cooking place type, [2] order id, [3] skipped, [4] item id, [5] integer
        /// amount, [6] boolean manager flag. For example "... &lt;item&gt; 2 true" sets the amount
        /// to 2 using manager credentials.
        /// </summary>
        private static ChangeOrderItemAmount CreateCommand(string command)
        {
            var args = command.Split(' ');
            var cookingPlaceType = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            var orderItemId = OrderItemId.CreateFromCommandArgument(args[4]);
            var amount = int.Parse(args[5]);
            var asManager = bool.Parse(args[6]);
            return new ChangeOrderItemAmount(cookingPlaceType, orderId, orderItemId, amount, asManager);
        }
    }
}
