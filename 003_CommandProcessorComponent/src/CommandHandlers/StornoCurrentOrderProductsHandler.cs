/*
 * Reverses every product of the order named in the command, with its modifiers, as past order
 * items. Handle first checks the registered cashier's F_STRN permission. For cash refunds it also
 * checks that the drawer of the first point of sale holds at least the order's result sum. Any
 * failed check is recorded as an error on the result and no reversal happens. Otherwise it picks
 * the payment, removal, section, order and taxation settings, opens the drawer for cash, and calls
 * StornoPastOrderItems, turning its exceptions into error messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace CommandProcessorComponent.CommandHandlers
{
    public class StornoCurrentOrderProductsHandler : IPluginCommandHandler
    {
        private readonly ILogger logger;
        private readonly CashierService cashierService;
        /// <summary>
        /// Supplies the names used to pick the cash and card payment types.
        /// </summary>
        private readonly Settings settings;

        public StornoCurrentOrderProductsHandler(
            CashierService cashierService,
            Settings settings,
            ILogger logger)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(StornoCurrentOrderProducts));

            // The order is fetched before any check because its ResultSum is needed for the cash
            // check.
            var order = ctx.ScopedOperationService.GetOrderById(command.OrderGuid);
            // These credentials are used both to open the cash drawer and for the storno call.
            var credentials = cashierService.GetRegisteredCashierCredentials();

            var restrictedNotStorno = false;

            var user = this.cashierService.GetRegisteredCashierUser();

            // A denied permission does not return early: the cash check below still runs and can
            // add its own error, and the flag only blocks the storno.
            if (!ctx.ScopedOperationService.CheckPermission(user, "F_STRN", null))
            {
                restrictedNotStorno = true;
                result.Error(InternalMessage.NoRightsForProductRefund, true);
            }

            var hasEnoughCashSumForRefund = false;

            // Only cash refunds need the drawer balance check.
            if (command.IsCashPayment)
            {
                // Only the first point of sale is used, and the ?. turns a missing point of sale
                // into a null cash register.
                var pointOfSale = ctx.ScopedOperationService.GetHostTerminalPointsOfSale().FirstOrDefault();

                var cashRegister = pointOfSale?.CashRegister;

                var cafeSession = ctx.ScopedOperationService.TryGetCafeSessionByCashRegister(cashRegister);

                var cashSum = ctx.ScopedOperationService.GetHostTerminalCafeSessionCashSum(cafeSession);

                var orderResultSum = order.ResultSum;

                // The flag hasEnoughCashSumForRefund is set to true when the drawer is short, and
                // that blocks the refund. Example: a cash sum of 500 against a ResultSum of 750
                // records the error, while 750 against 750 passes.
                if (cashSum < orderResultSum)
                {
                    hasEnoughCashSumForRefund = true;
                    result.Error("В денежном ящике\nнедостаточно наличных", true);
                }
            }

            if (!hasEnoughCashSumForRefund && !restrictedNotStorno)
            {
                // For cash, First needs a Cash-kind type with the configured cash name and throws
                // InvalidOperationException if none exists. For card, SingleOrDefault takes a Card
                // or External type with the configured card name, gives null when there is none,
                // and throws if two match. These lookups sit outside the try below, so such
                // exceptions leave Handle.
                var paymentType = command.IsCashPayment
                    ? ctx.ScopedOperationService
                        .GetPaymentTypes()
                        .First(pt => pt.Kind == PaymentTypeKind.Cash && pt.Name == this.settings.PaymentTypes.CashPaymentTypeName)
                    : ctx.ScopedOperationService
                        .GetPaymentTypes()
                        .SingleOrDefault(pt => pt.Name == this.settings.PaymentTypes.CardPaymentTypeName
                                               && (pt.Kind == PaymentTypeKind.Card || pt.Kind == PaymentTypeKind.External));

                // A write-off takes the first removal type whose flags include Cafe; otherwise the
                // first type with no write-off is used. Either First throws when nothing matches.
                var removalType = command.IsWriteOff
                    ? ctx.ScopedOperationService
                        .GetRemovalTypesToStornoPastOrderItems()
                        .First(rt => rt.WriteoffType.HasFlag(WriteoffType.Cafe))
                    : ctx.ScopedOperationService
                        .GetRemovalTypesToStornoPastOrderItems()
                        .First(rt => rt.WriteoffType == WriteoffType.None);

                // Each product item yields its own entry followed by one entry per assigned
                // modifier, in that order. Items that are not IOrderProductItem are dropped by
                // OfType.
                IReadOnlyList<PastOrderItem> pastOrderItems = new ReadOnlyCollection<PastOrderItem>(
                    order.Items
                        .OfType<IOrderProductItem>()
                        .SelectMany(this.StornoConvertItemWithModifiers)
                        .ToList());

                var restaurantSection = ctx.ScopedOperationService
                    .GetTerminalsGroupRestaurantSections(
                        ctx.ScopedOperationService.GetHostTerminalsGroup())
                    .First();

                // FirstOrDefault leaves orderType null when no Common order type exists.
                var orderType = ctx.ScopedOperationService
                    .GetOrderTypes()
                    .FirstOrDefault(ot => ot.OrderServiceType == OrderServiceTypes.Common);

                // The cast to TaxationSystem? makes an empty list give null.
                var taxationSystem = ctx.ScopedOperationService
                    .GetTaxationSystemsToStornoPastOrderItems()
                    .Select(ts => (TaxationSystem?)ts)
                    .FirstOrDefault();

                // The drawer opens before the storno call, so it has already opened even if the
                // storno then fails.
                if (command.IsCashPayment)
                {
                    ctx.ScopedOperationService.TryOpenCashDrawer(
                        credentials,
                        this.logger);
                }

                try
                {
                    ctx.ScopedOperationService
                        .StornoPastOrderItems(
                            pastOrderItems,
                            paymentType,
                            removalType,
                            restaurantSection,
                            orderType,
                            credentials,
                            null,
                            taxationSystem,
                            null);

                    result.Ok();
                }
                catch (Brarovo.Front.Api.Exceptions.PaymentActionFailedException paymentActionFailedException)
                {
                    // A payment action failure is logged as a warning and reported as a fiscal
                    // receipt print error. Either catch leaves the result holding an error rather
                    // than throwing.
                    logger.Warn(paymentActionFailedException);
                    result.Error(InternalMessage.RefundErrorFiscalCheckPrint, true);
                }
                catch (Exception ex)
                {
                    this.logger.Error(ex);

                    // PermissionDeniedException gets the no-rights message, and any other
                    // exception gets the unknown-error message.
                    if (ex is Brarovo.Front.Api.Exceptions.PermissionDeniedException)
                        result.Error(InternalMessage.NoRightsForProductRefund, true);
                    else
                        result.Error(InternalMessage.UnknownError, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Expects tokens after the command name, in this order: order Guid, cash payment flag and
        /// write-off flag. A missing token throws IndexOutOfRangeException, and a malformed one
        /// throws FormatException from Guid.Parse or bool.Parse.
        /// </summary>
        private static StornoCurrentOrderProducts CreateCommand(string serializedCommandWithArguments)
        {
            var separatedCommand = serializedCommandWithArguments.Split(' ');

            return new StornoCurrentOrderProducts
            {
                OrderGuid = Guid.Parse(separatedCommand[1]),
                IsCashPayment = bool.Parse(separatedCommand[2]),
                IsWriteOff = bool.Parse(separatedCommand[3])
            };
        }

        private IEnumerable<PastOrderItem> StornoConvertItemWithModifiers(IOrderProductItem item)
        {
            var result = new List<PastOrderItem>();
            result.Add(this.StornoConvertOrderItemToPastOrderItem(item));

            foreach (var modifier in item.AssignedModifiers)
            {
                result.Add(this.StornoConvertModifierToPastOrderItem(modifier));
            }

            return result;
        }

        /// <summary>
        /// Modifiers are marked as non-main items with no product size. Like main items, they carry
        /// ResultSum as the discounted sum, with Price and SumWithoutDiscounts set to zero.
        /// </summary>
        private PastOrderItem StornoConvertModifierToPastOrderItem(IOrderModifierItem item)
        {
            return new PastOrderItem
            {
                IsMainDish = false,
                Product = item.Product,
                ProductSize = null,
                Amount = item.Amount,
                SumWithDiscounts = item.ResultSum,
                Price = decimal.Zero,
                SumWithoutDiscounts = decimal.Zero
            };
        }

        /// <summary>
        /// Main items differ from modifiers only in IsMainDish being true and in carrying the
        /// item's size.
        /// </summary>
        private PastOrderItem StornoConvertOrderItemToPastOrderItem(IOrderProductItem item)
        {
            return new PastOrderItem
            {
                IsMainDish = true,
                Product = item.Product,
                ProductSize = item.Size,
                Amount = item.Amount,
                SumWithDiscounts = item.ResultSum,
                Price = decimal.Zero,
                SumWithoutDiscounts = decimal.Zero
            };
        }
    }
}
