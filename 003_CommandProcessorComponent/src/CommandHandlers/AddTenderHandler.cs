/*
 * Takes cash tenders for a fiscalized order and accumulates them as a virtual cash payment until
 * the order total is covered, then pays the order through the cash register. Handle parses the
 * command, stops for orders that are not fiscalized, and locks and re-reads the order. If the
 * virtual cash on the order is below ResultSum, it replaces that amount with the old sum plus the
 * new tender inside an edit session. Payment, with the cash drawer opened first, is attempted only
 * once the order is covered and the register status is 1. The reply reports the stored virtual
 * cash as Paid, its excess over ResultSum as Change, and a cash-collection flag after a successful
 * payment.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using PaymentTypes = Brarovo.Front.Api.TordeNo.Common.Enums.PaymentTypes;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class AddTenderHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        private readonly Settings settings;

        private readonly ILogger logger;

        private readonly PaymentService paymentService;

        private readonly CashSumService cashSumService;

        public AddTenderHandler(CashierService cashierService, Settings settings, ILogger logger, PaymentService paymentService, CashSumService cashSumService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.paymentService = paymentService ?? throw new ArgumentNullException(nameof(paymentService));
            this.cashSumService = cashSumService ?? throw new ArgumentNullException(nameof(cashSumService));
        }

        /// <summary>
        /// Token layout: index 2 is the order Guid, index 3 the amount in minor units (divided by
        /// 100), and index 4 optional cheque data that is skipped when empty.
        /// </summary>
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var args = serializedCommandWithArguments.Split(' ');
            var orderId = Guid.Parse(args[2]);
            var tenderValue = (decimal)int.Parse(args[3]) / 100.0m;
            Brarovo.Front.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo = null;
            if (args.Length > 4 && !string.IsNullOrEmpty(args[4])) chequeAdditionalInfo =  args[4].SetChequeAdditionalInfo();

            var commandResult = new CommandResult("AddTender");

            var order = ctx.ScopedOperationService.GetOrderById(orderId);

            if (!order.IsFiscalizedBeforePayment)
            {
                logger.Info("This order is not fiscalized. Command processing terminated.");
                commandResult.Error(InternalMessage.OrderNotFiscalized);
                return commandResult;
            }
            
            var cashierId = cashierService.GetRegisteredCashierCredentials();
            //Заказ мог быть найден с пустыми позициями в блоке заказа, для их очистки надо его перечитать
            ctx.ScopedOperationService.LockOrder(order, cashierId);

            order = ctx.ScopedOperationService.GetOrderById(order.Id);

            var payOrderStatus = PayOrderStatus.Failed;
            logger.Info("Total sum to be paid: {@OrderResultSum}", order.ResultSum);
            // This is taken before the virtual cash is edited, so the later cleanup decision
            // reflects the payments the order had on entry.
            var isOrderHasPaymentsForPay = paymentService.IsOrderHasPaymentsForPay(PaymentTypes.Cash, order);
            var virtualCash = paymentService.GetVirtualCashSum(order);
            // True when the virtual cash already on the order reaches the total, for example 500
            // against a ResultSum of 500; in that case the new tender is not added.
            var isrealCashAdded = virtualCash >= order.ResultSum;
            if (!isrealCashAdded)
            {
                var editSessionId = ctx.ScopedOperationService.CreateEditSession();
                logger.Trace("Try to edit virtual payment sum in es.");
                // From here on, tenderValue holds the running total. The old virtual cash is
                // deleted and one virtual payment of that total is added, so 200 already recorded
                // plus a tender of 250 gives 450.
                tenderValue = tenderValue + virtualCash;
                paymentService.DeleteVirtualCash(editSessionId, order);
                paymentService.AddVirtualPayment(editSessionId, order, tenderValue);

                logger.Trace("Try to submit es changes.");
                if (editSessionId.HasChanges)
                    ctx.ScopedOperationService.SubmitChanges(editSessionId, cashierId);
                // When the running total still falls short, this status survives to the reply, so
                // a partial tender gets a success answer with no payment made.
                payOrderStatus = PayOrderStatus.PaymentWasAdded;
                logger.Trace("ES submited!");
                order = ctx.ScopedOperationService.GetOrderById(order.Id);
            }

            var errionStr = string.Empty;
            var isFullyPaid = order.Payments.Sum(x => x.Sum) >= order.ResultSum;
            logger.Trace("isFullyPaid: {0}, tenderValue: {1}", isFullyPaid, tenderValue);
            // && binds tighter than ||. Payment runs when the order was covered on entry and its
            // payments sum reaches ResultSum, or when the running total reaches ResultSum. With
            // ResultSum 500, a total of 450 returns PaymentWasAdded, and a further 100 makes 550
            // and triggers payment. If the order was covered on entry but its payments fall short,
            // the status stays Failed with an empty message.
            if (isFullyPaid && isrealCashAdded || tenderValue >= order.ResultSum)
            {
                if (!isOrderHasPaymentsForPay) 
                    paymentService.DeleteUnnecessaryPaymentsBeforePayOrder(ctx.ScopedOperationService, PaymentTypes.Cash, ctx.ScopedOperationService.GetOrderById(order.Id));

                var cashRegisterSessionState = ctx.ScopedOperationService.TryGetCashRegisterStatus(cashierId, logger);
                if (settings.DevParams.CashRegisterExceededStatusEnabled)
                {
                    logger.Warn("Launched simulates exceeding the shift time on a cash register!");
                    cashRegisterSessionState = 2;
                }

                //Cash register has been opened
                if (cashRegisterSessionState == 1)
                {
                    logger.Trace("Try to open cash drawer.");
                    // The drawer is opened before TryPayOrder, which gets a freshly read order
                    // rather than the copy held here.
                    ctx.ScopedOperationService.TryOpenCashDrawer(cashierId, logger);
                    logger.Trace("Try call TryPayOrder.");
                    payOrderStatus = paymentService.TryPayOrder(ctx.ScopedOperationService, ctx.ScopedOperationService.GetOrderById(order.Id), cashierId, out errionStr, chequeAdditionalInfo);
                }
                //Cash register has been exceeded
                else if (cashRegisterSessionState == 2)
                {
                    payOrderStatus = PayOrderStatus.Failed;
                    logger.Error("Cash register has been exceeded.");
                    errionStr = InternalMessage.PaymentErrorCashShiftExceeded;
                }
                //Cash register has been closed
                else if (cashRegisterSessionState == 0)
                {
                    payOrderStatus = PayOrderStatus.Failed;
                    logger.Error("Cash register was closed.");
                    errionStr = InternalMessage.PaymentErrorCashSessionClosed;
                }
                //Cash register has never been opened
                else
                {
                    payOrderStatus = PayOrderStatus.Failed;
                    logger.Warn("Cash register not initialized.");
                    errionStr = InternalMessage.PaymentErrorFiscalPrinterUnavailable;
                }
            }
            
            // The order is read again after any payment, so Paid and Change are based on the
            // virtual cash as now stored.
            order = ctx.ScopedOperationService.GetOrderById(orderId);
            var virtualCashAmount = paymentService.GetVirtualCashSum(order);
            // Paid is the whole virtual cash sum, not just this tender. Change is its excess over
            // ResultSum: 550 against 500 gives Paid 55000 and Change 5000, and Change is 0 when
            // nothing is over.
            var resultDto = new AddTenderCommandResult()
            {
                Paid = (int)(virtualCashAmount * 100),
                Change = virtualCashAmount > order.ResultSum ? (int)((virtualCashAmount - order.ResultSum) * 100) : 0,
                NonFiscalReceiptPrintedError = false
            };
            
            switch (payOrderStatus)
            {
                case PayOrderStatus.PaymentWasAdded:
                case PayOrderStatus.PaidSuccess:
                    // The CashSumLimit check runs only after an actual PaidSuccess, so a tender
                    // that only adds to the virtual cash never raises NeedIncassation.
                    resultDto.NeedIncassation = payOrderStatus == PayOrderStatus.PaidSuccess && cashSumService.NeedCashCollection(settings.Common.CashSumLimit);
                    commandResult.Ok(resultDto.Serialize());
                    break;
                case PayOrderStatus.PaidSuccessButNotPrintedNonFiscalReceipt:
                    resultDto.NonFiscalReceiptPrintedError = true;
                    commandResult.Ok(resultDto.Serialize());
                    break;
                case PayOrderStatus.Failed:
                    commandResult.Error(errionStr, true);
                    break;
            }
            
            return commandResult;
        }
    }
}
