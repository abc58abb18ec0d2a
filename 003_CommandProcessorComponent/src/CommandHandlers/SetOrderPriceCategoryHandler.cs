/*
 * Changes an order's price category. The command gives the order id and a category code, and the
 * code is matched case-insensitively against the available price categories. The change is applied
 * directly through the scoped operation service with the registered cashier's credentials, without
 * an edit session.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class SetOrderPriceCategoryHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        public SetOrderPriceCategoryHandler(CashierService cashierService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(SetOrderPriceCategory));

            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
            // First throws InvalidOperationException when no category code matches, so an unknown
            // code ends the command with an exception rather than an error result.
            var priceCategory = ctx.ScopedOperationService.GetPriceCategories().First(x => x.Code.ToLower() == command.CategoryCode.ToLower());

            ctx.ScopedOperationService.ChangePriceCategory(priceCategory, order, cashierService.GetRegisteredCashierCredentials());
            result.Ok();

            return result;
        }

        private static SetOrderPriceCategory CreateCommand(string command)
        {
            var parameters = command.Split(' ');
            // The token order differs from the other handlers: token 1 is the order id and token 3
            // the cheque number.
            var incomingOrderID = OrderId.CreateFromCommandArgument(parameters[1]);
            // Spaces in the code are carried as '%' because tokens are split on spaces, so
            // "Main%Hall" becomes "Main Hall" before matching.
            var incomingCategoryCode = parameters[2].Replace('%', ' ');
            var chequeNumber = int.Parse(parameters[3]);
            return new SetOrderPriceCategory(chequeNumber, incomingOrderID, incomingCategoryCode);

        }
    }
}
