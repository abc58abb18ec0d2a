/*
 * Applies a sum discount to one order item, and when no outer session is open it also recalculates
 * the selective discount and submits. The applied-discounts context lives on
 * CommandExecutionContext. The first discount command in a batch creates it from the order, and
 * later commands receive the same instance.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	public class AddOrUpdateOrderItemDiscountHandler : IPluginCommandHandler
	{
		private readonly AppliedDiscountsContextFactory appliedDiscountsContextFactory;
		private readonly CashierService cashierService;
		private readonly HappyDiscountService happyDiscountService;

		public AddOrUpdateOrderItemDiscountHandler(
			HappyDiscountService happyDiscountService,
			CashierService cashierService,
			AppliedDiscountsContextFactory appliedDiscountsContextFactory)
		{
			this.happyDiscountService = happyDiscountService ?? throw new ArgumentNullException(nameof(happyDiscountService));
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.appliedDiscountsContextFactory = appliedDiscountsContextFactory ?? throw new ArgumentNullException(nameof(appliedDiscountsContextFactory));
		}

		public CommandResult Handle(
			CommandExecutionContext ctx,
			string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);

			var commandResult = new CommandResult(nameof(AddOrUpdateOrderItemDiscount));

			var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);

			if (ctx.AppliedDiscountsContext == null)
			{
				ctx.AppliedDiscountsContext = appliedDiscountsContextFactory.CreateInstance(order);
			}

			// The lookup goes through ctx.CreatedProductsList, the same list that
			// AddProductHandler and AddGroupModifierHandler pass to their services.
			var orderItem = order.GetOrderItemById(ctx.CreatedProductsList, command.OrderItemId);

			var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();
			happyDiscountService.ApplySumDiscount(
				editSession,
				order,
				orderItem.Product,
				orderItem.Size,
				orderItem.Id,
				command.Amount,
				ctx.AppliedDiscountsContext);
			
			// ChangeSelectiveDiscount runs only together with a submit, so inside an open session
			// this handler applies the sum discount alone.
			if (!ctx.SessionOpened && editSession.HasChanges)
			{
				happyDiscountService.ChangeSelectiveDiscount(editSession, order, ctx.AppliedDiscountsContext);
				ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
			}

			commandResult.Ok();
			return commandResult;
		}
		private AddOrUpdateOrderItemDiscount CreateCommand(string command)
		{
			// Tokens are 1 index, 2 order id, 4 order item id and 5 integer discount sum, and
			// token 3 is skipped. A non-integer sum such as 10.5 throws FormatException.
			var split = command.Split(' ');
			var index = int.Parse(split[1]);
			var orderId = OrderId.CreateFromCommandArgument(split[2]);
			var orderItemId = OrderItemId.CreateFromCommandArgument(split[4]);
			var sum = int.Parse(split[5]);
			return new AddOrUpdateOrderItemDiscount(index, orderId, orderItemId, sum);
		}
	}
}
