/*
 * Finishes an order edit session. It first checks that the context holds a session with changes
 * and an order id. It then records removed items, removed combos and any changed selective
 * discounts against that session. Finally it commits the session with manager or cashier
 * credentials, clears it from the context, and returns the reloaded order serialized as XML.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using Entities.Exceptions;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class StopEditSessionHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly HappyDiscountService happyDiscountService;
        private readonly OrderMapService orderMapService;
        private readonly IRepositoryBase<OrderComboDto> removedCombosRepository;
        private readonly IRepositoryBase<ItemDto> removedItemsRepository;

        public StopEditSessionHandler(
            IRepositoryBase<ItemDto> removedItemsRepository,
            IRepositoryBase<OrderComboDto> removedCombosRepository,
            HappyDiscountService happyDiscountService,
            CashierService cashierService,
            OrderMapService orderMapService)
        {
            this.removedItemsRepository = removedItemsRepository ?? throw new ArgumentNullException(nameof(removedItemsRepository));
            this.removedCombosRepository = removedCombosRepository ?? throw new ArgumentNullException(nameof(removedCombosRepository));
            this.happyDiscountService = happyDiscountService ?? throw new ArgumentNullException(nameof(happyDiscountService));
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
        }

        /// <summary>
        /// All three checks below run before anything is written, so a failed check leaves the
        /// session open and nothing is recorded.
        /// </summary>
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(StopEditSession));

            if (ctx.GlobalEditSession == null)
            {
                throw new InvalidCastException("CommandExecutionContext.GlobalEditSession is null");
            }

            if (!ctx.GlobalEditSession.HasChanges)
            {
                throw new BusinessValidationException("Edit session context has not changes.");
            }

            if (ctx.OrderId == null)
            {
                throw new BusinessValidationException("CommandExecutionContext.OrderId is null");
            }

            // The order is loaded before the commit and passed, together with the session, to the
            // repositories that record removals.
            var order = ctx.ScopedOperationService.GetOrderById(ctx.OrderId.Value);

            // Each removal list is written only when it is non-empty.
            if (ctx.RemovedItemsList.Any())
            {
                this.removedItemsRepository.AddRange(order, ctx.GlobalEditSession, ctx.RemovedItemsList);
            }

            if (ctx.RemovedComboList.Any())
            {
                this.removedCombosRepository.AddRange(order, ctx.GlobalEditSession, ctx.RemovedComboList);
            }

            // Discounts change only when a discount context exists, reports a change and still
            // holds at least one applied discount; a context whose discounts were all removed is
            // skipped here.
            if (ctx.AppliedDiscountsContext != null && ctx.AppliedDiscountsContext.WasChanged()
                && ctx.AppliedDiscountsContext.AppliedDiscounts.Any())
            {
                this.happyDiscountService.ChangeSelectiveDiscount(
                    ctx.GlobalEditSession,
                    ctx.AppliedDiscountsContext.OrderContext,
                    ctx.AppliedDiscountsContext);
            }

            // When AsManager is set, credentials for the commit come from
            // ManagerCredentialsWorker; otherwise they are the registered cashier's.
            var credentials = command.AsManager
                ? ManagerCredentialsWorker.GetManagerCredentials()
                : this.cashierService.GetRegisteredCashierCredentials();

            ctx.ScopedOperationService.SubmitChanges(ctx.GlobalEditSession, credentials);

            // Because the session is cleared after the commit, a second StopEditSession on the
            // same context fails the null-session check instead of committing twice.
            ctx.GlobalEditSession = null;

            if (ctx.OrderId == null)
            {
                throw new BusinessValidationException("OrderId was null.");
            }

            // The order is reloaded after the commit so the returned DTO reflects the committed
            // changes.
            var updatedOrder = ctx.ScopedOperationService.GetOrderById(ctx.OrderId.Value);

            var orderDto = this.orderMapService.Create(updatedOrder);

            result.Ok(XmlSerializerHelper.Serialize(orderDto));

            return result;
        }

        /// <summary>
        /// Splits the text on single spaces. The optional second token goes through bool.Parse,
        /// which accepts only true or false in any letter case and throws FormatException
        /// otherwise, and is passed to the StopEditSession constructor. With a single token, false
        /// is passed.
        /// </summary>
        private static StopEditSession CreateCommand(string command)
        {
            var separatedCommand = command.Split(' ');

            var removeUnpaidModifiers = false;

            if (separatedCommand.Length > 1)
            {
                removeUnpaidModifiers = bool.Parse(separatedCommand[1]);
            }

            return new StopEditSession(removeUnpaidModifiers);
        }
    }
}
