/*
 * Reverses a closed order found by its number and close time, refunding its first payment and
 * returning the items either as a profit-affecting write-off or not. CreateCommand parses the
 * pipe-separated arguments. Handle then locates the order and may swap the refund payment type
 * using settings. For cash refunds it also checks the host terminal's cash register, its cafe
 * session and the drawer balance. The checks run in a fixed order and the first failing one
 * decides the error. The reversal, and for cash the drawer opening, happen only after every check
 * passes. Failures of the reversal call get specific messages; anything else falls to the outer
 * catch with a generic one.
 */
using System;
using System.Globalization;
using System.Linq;
using CommandProcessorComponent.Interfaces;

using InterComponentContracts.Commands;
using InterComponentContracts.Dto;

using InterComponentServices;
using NLog;

using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class StornoPastOrderRefundIsWriteOffHandler : IPluginCommandHandler
    {
        private readonly ILogger logger;
        private readonly CashierService cashierService;
        private readonly Settings settings;

        public StornoPastOrderRefundIsWriteOffHandler(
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
            // Parsing happens before the try block, so a missing token, a non-numeric number or a
            // date not in dd/MM/yyyy HH:mm:ss format throws out of Handle.
            var command = CreateCommand(serializedCommandWithArguments);
            var commandResult = new CommandResult(nameof(StornoPastOrderRefundIsWriteOff));

            try
            {
                // Zero and negative numbers are rejected here, although int.Parse already accepted
                // them.
                if (command.OrderNumber > 0)
                {
                    // Matches on close time to the second. A close time of 14:05:09.734 loses its
                    // 734 ms and equals the command date 14:05:09, whose millisecond part is
                    // already zero because the format carries none. If several orders with that
                    // number match, the first one wins.
                    var pastOrder = ctx.ScopedOperationService
                        .FindPastOrdersByOrderNumber(command.OrderNumber)
                        .FirstOrDefault(
                            x => x.CloseTime.AddMilliseconds(-1 * x.CloseTime.Millisecond) ==
                                 command.Date.AddMilliseconds(-1 * command.Date.Millisecond));

                    if (pastOrder == null)
                    {
                        commandResult.Error($"Не найден заказ с датой {command.Date}");
                    }
                    else
                    {
                        var isEnablePaymentRefund = false;
                        Brarovo.Front.Api.Data.Device.ICashRegisterInfo cashRegister = null;
                        Brarovo.Front.Api.Data.Organization.ICafeSession cafeSession = null;
                        // Only the first payment decides the refund type and, below, the cash
                        // amount needed; First throws on an order without payments, which lands in
                        // the outer catch.
                        var paymentType = pastOrder.Payments.First().PaymentType;

                        // Prefix match ignoring case: a SourcePaymentType of "card" matches a
                        // payment named "Card Visa". The first matching rule in settings wins.
                        var paymentReplacer = settings.PaymentRefundOptions.PaymentRefunds.FirstOrDefault(x =>
                            paymentType.Name.ToLower().StartsWith(x.SourcePaymentType.ToLower()));

                        if (paymentReplacer != null)
                        {
                            // The replacement is found by exact, case-sensitive name. Single
                            // throws if no type, or more than one, has that name, which ends in
                            // the generic error.
                            paymentType = ctx.ScopedOperationService.GetPaymentTypes()
                                .Single(p => p.Name == paymentReplacer.RefundPaymentType);
                        }

                        // Cash is detected after the replacement, so a card payment mapped to a
                        // cash refund type goes through the drawer checks.
                        var isCashPaymentType = paymentType.Name.ToLower().StartsWith(settings.PaymentTypes.CashPaymentTypeName.ToLower());

                        if (isCashPaymentType)
                        {
                            // Only the first point of sale of the host terminal is considered.
                            cashRegister = ctx.ScopedOperationService
                                .GetHostTerminalPointsOfSale().FirstOrDefault()?.CashRegister;

                            if (cashRegister != null)
                            {
                                cafeSession = ctx.ScopedOperationService
                                    .TryGetCafeSessionByCashRegister(cashRegister);
                            }

                            if (cafeSession != null)
                            {
                                var cashBalance =
                                    ctx.ScopedOperationService.GetHostTerminalCafeSessionCashSum(cafeSession);

                                var paymentSum = pastOrder.Payments.First().Sum;
                                // The drawer must hold at least the payment sum: a balance of 500
                                // with a payment of 500 is allowed, but a balance of 499.99 is
                                // not.
                                isEnablePaymentRefund = cashBalance >= paymentSum;
                            }
                        }
                        
                        // The cash prerequisites are reported before the permission check, so a
                        // cashier without rights at a terminal with no cash register sees the cash
                        // register error. Non-cash refunds go straight to the permission check.
                        if (isCashPaymentType && cashRegister == null)
                        {
                            logger.Warn("StornoPastOrdersRefundIsWriteOff failed, because cashRegister is null.");
                            commandResult.Error("CashRegister is null");
                        }
                        else if (isCashPaymentType && cafeSession == null)
                        {
                            logger.Warn("StornoPastOrdersRefundIsWriteOff failed, because cafeSession is null.");
                            commandResult.Error("CafeSession is null");
                        }
                        else if (!ctx.ScopedOperationService.CheckPermission(cashierService.GetRegisteredCashierUser(),
                            "F_STRN", null))
                        {
                            commandResult.Error(InternalMessage.NoRightsForOrderRefund, true);
                        }
                        else if (isCashPaymentType && !isEnablePaymentRefund)
                        {
                            commandResult.Error("В денежном ящике\nнедостаточно наличных.", true);
                        }
                        else
                        {
                            // First throws if no removal type fits. This call sits outside the
                            // inner try, so that case gets the generic outer message.
                            var removalType = command.IsWriteOff
                                ? ctx.ScopedOperationService
                                    .GetRemovalTypesToStornoPastOrderItems()
                                    .First(rt => rt.WriteoffType.HasFlag(WriteoffType.AffectsProfit))
                                : ctx.ScopedOperationService
                                    .GetRemovalTypesToStornoPastOrderItems().First(
                                        rt => rt.WriteoffType == WriteoffType.DoesNotAffectProfit);

                            IRestaurantSection section = pastOrder.RestaurantSection;
                            IOrderType orderType = pastOrder.OrderType;

                            // Casting to a nullable enum makes an empty list yield null instead of
                            // the enum's default value.
                            var taxationSystem = ctx.ScopedOperationService.GetTaxationSystemsToStornoPastOrderItems()
                                .Select(ts => (Brarovo.Front.Api.Data.Device.Tasks.TaxationSystem?)ts).FirstOrDefault();

                            try
                            {
                                ctx.ScopedOperationService.StornoPastOrder(
                                    pastOrder, paymentType, removalType, section,
                                    orderType, cashierService.GetRegisteredCashierCredentials(), null,
                                    taxationSystem, null);

                                // The drawer opens only after the reversal succeeded, and only for
                                // cash.
                                if (isCashPaymentType)
                                {
                                    ctx.ScopedOperationService.TryOpenCashDrawer(cashierService.GetRegisteredCashierCredentials(), logger);
                                }
                                
                                commandResult.Ok();
                            }
                            catch (Brarovo.Front.Api.Exceptions.PaymentActionFailedException paymentActionFailedException)
                            {
                                logger.Warn(paymentActionFailedException.Message);
                                // не удалось напечатать фискальный чек
                                commandResult.Error(InternalMessage.PastOrderRefundErrorFiscalCheckPrint, true);
                            }
                            catch (Exception e)
                            {
                                logger.Error(e);
                                // An already reversed order is recognised by the configured text
                                // appearing anywhere in the exception message.
                                if (e.Message.Contains(settings.Exceptions.IikoExceptionTextPastOrderWasRefund))
                                {
                                    commandResult.Error(InternalMessage.OrderWasRefund, true);
                                }
                                else
                                {
                                    commandResult.Error(e.Message);
                                }
                            }
                        }
                    }
                }
                else
                {
                    logger.Warn("StornoPastOrdersRefundIsWriteOff parse fail");
                    commandResult.Error("Invalid command argument");
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
                commandResult.Error("Exception occured");
            }

            return commandResult;
        }

        private static StornoPastOrderRefundIsWriteOff CreateCommand(string serializedCommandWithArguments)
        {
            var args = serializedCommandWithArguments.Split('|');
            return new StornoPastOrderRefundIsWriteOff
            {
                OrderNumber = int.Parse(args[1]),
                Date = DateTime.ParseExact(args[2], "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture,
                    DateTimeStyles.None),
                IsWriteOff = bool.Parse(args[3])
            };
        }
    }
}
