/*
 * Replaces the comment on a delivery order through DeliveryOrderService. The comment is the rest
 * of the command line, spaces included, and the edit session is submitted with cashier credentials
 * whenever no shared session is open.
 */
using System;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using CommandProcessorComponent.Services;
using InterComponentServices;
using CommandProcessorComponent.Interfaces;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ChangeDeliveryCommentHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly DeliveryOrderService deliveryOrderService;

        public ChangeDeliveryCommentHandler(CashierService cashierService, DeliveryOrderService deliveryOrderService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.deliveryOrderService = deliveryOrderService ?? throw new ArgumentNullException(nameof(deliveryOrderService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var commandResult = new CommandResult(nameof(ChangeDeliveryComment));

            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            deliveryOrderService.ChangeDeliveryComment(editSession, cmd.OrderId.Value, cmd.NewComment);

            commandResult.Ok();

            // Unlike the combo and amount handlers, HasChanges is not checked, so a private
            // session is submitted even when it holds no changes.
            if (!ctx.SessionOpened)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
            }

            return commandResult;
        }

        private static ChangeDeliveryComment CreateCommand(string command)
        {
            // Splitting into at most four parts keeps the comment whole: "X 1 <order> call at
            // gate" gives args[3] = "call at gate". With no comment, args has three items and
            // args[3] throws.
            var args = command.Split(new[] { ' ' }, 4);
            var cookingPlaceType = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            var comment = args[3];
            return new ChangeDeliveryComment(cookingPlaceType, orderId, comment);
        }
    }
}
