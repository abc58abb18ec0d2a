/*
 * Sets a delivery order's external number through DeliveryOrderService. The session is submitted
 * with cashier credentials whenever no shared session is open, without checking for changes.
 */
using System;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using CommandProcessorComponent.Services;
using InterComponentServices;
using CommandProcessorComponent.Interfaces;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ChangeDeliveryOrderExternalNumberHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly DeliveryOrderService deliveryOrderService;

        public ChangeDeliveryOrderExternalNumberHandler(CashierService cashierService, DeliveryOrderService deliveryOrderService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.deliveryOrderService = deliveryOrderService ?? throw new ArgumentNullException(nameof(deliveryOrderService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var commandResult = new CommandResult(nameof(ChangeDeliveryOrderExternalNumber));

            // An existing GlobalEditSession is reused regardless of SessionOpened; a new session
            // is created only when none exists.
            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            deliveryOrderService.ChangeExternalNumber(editSession, cmd.OrderId.Value, cmd.NewOrderExternalNumber);

            if (!ctx.SessionOpened)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
            }

            commandResult.Ok();

            return commandResult;
        }

        private static ChangeDeliveryOrderExternalNumber CreateCommand(string command)
        {
            var args = command.Split(' ');
            var cookingPlaceType = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            // Because of the plain split, the external number is exactly token 3; text after
            // another space is dropped, and a missing token throws IndexOutOfRangeException.
            var newExternalNumber = args[3];
            return new ChangeDeliveryOrderExternalNumber(cookingPlaceType, orderId, newExternalNumber);
        }
    }
}
