/*
 * Sets the delivery operator name on an order. The order id and the name come from the command
 * text, and the change is recorded in an edit session through the delivery order service. The
 * session is submitted with the registered cashier's credentials when the caller has no session
 * open.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;

namespace CommandProcessorComponent.CommandHandlers
{
    public class SetDeliveryOperatorHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly DeliveryOrderService deliveryOrderService;

        public SetDeliveryOperatorHandler(CashierService cashierService, DeliveryOrderService deliveryOrderService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.deliveryOrderService = deliveryOrderService ?? throw new ArgumentNullException(nameof(deliveryOrderService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);
            var result = new CommandResult(nameof(SetDeliveryOperator));

            // Reusing the context's global edit session makes this change part of a larger edit;
            // otherwise a session is created just for this command.
            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            deliveryOrderService.SetDeliveryOperator(editSession, command.OrderId.Value , command.DeliveryOperatorName);

            // This submit is not conditioned on the session having changes. When a session is
            // opened, nothing is submitted here.
            if (!ctx.SessionOpened)
            {
                var credendials = cashierService.GetRegisteredCashierCredentials();
                ctx.ScopedOperationService.SubmitChanges(editSession, credendials);
            }

            result.Ok();

            return result;
        }

        private static SetDeliveryOperator CreateCommand(string command)
        {
            var parameters = command.Split(' ');
            var chequeNumber = int.Parse(parameters[1]);
            var incomingOrderID = Brarovo.Front.Api.TordeNo.Common.ValueObjects.OrderId.CreateFromCommandArgument(parameters[2]);
            // The name is the single token 3, so it cannot contain spaces; any later tokens are
            // ignored.
            var incomingOperatorName = parameters[3];
            return new SetDeliveryOperator(chequeNumber, incomingOrderID, incomingOperatorName);
        }
    }
}
