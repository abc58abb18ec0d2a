/*
 * Settles an order by writing off its full total with a named write-off payment type and then
 * paying the order through the cash register. Handle reads the payment type name and an optional
 * employee code and builds write-off data whose reason comes from GetWriteOffReason. It adds a
 * payment item for ResultSum in an edit session and submits it before the register status is read.
 * TryPayOrder runs only for register status 1, after the order is read again; the other statuses
 * become error messages. The reply reports the written-off sum as Paid with no change.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class AddWriteOffTenderHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        private readonly ILogger logger;

        private readonly PaymentService paymentService;

        private readonly Settings settings;

        public AddWriteOffTenderHandler(CashierService cashierService, Settings settings, ILogger logger, PaymentService paymentService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.paymentService = paymentService ?? throw new ArgumentNullException(nameof(paymentService));
        }
        
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            // Token layout: index 2 is the order Guid, index 3 the write-off payment type name,
            // and index 4 an optional employee code.
            var args = serializedCommandWithArguments.Split(' ');
            var orderId = Guid.Parse(args[2]);
            var commandResult = new CommandResult("AddWriteOffTender");
            // A name cannot contain spaces inside one space-split token, so '&' is turned back
            // into a space: "Staff&Meals" becomes "Staff Meals".
            var writeOffPaymentTypeName = args[3].Replace("&", @" ");
            IUser user = null;
            if (args.Length > 4)
            {
                var employeeTabNum = args[4];
                // First throws InvalidOperationException when no user has a Code equal to the
                // token, which ends the command before anything is written.
                user = ctx.ScopedOperationService.GetUsers(false).First(x => x.Code == employeeTabNum);
            }

            // The item covers the whole total at Ratio 1, and AuthorizationUser stays null when no
            // employee code was given.
            var writeOffPaymentItemAdditionalDataModel = new WriteoffPaymentItemAdditionalData
            {
                Ratio = 1,
                Reason = GetWriteOffReason(writeOffPaymentTypeName),
                AuthorizationUser = user
            };

            var order = ctx.ScopedOperationService.GetOrderById(orderId);
            var cashierId = cashierService.GetRegisteredCashierCredentials();
            
            var session = ctx.ScopedOperationService.CreateEditSession();
            // The name comparison here is exact and case-sensitive, unlike the one in
            // GetWriteOffReason, and First throws when no payment type matches.
            var paymentType = ctx.ScopedOperationService.GetPaymentTypes().First(x => x.Name == writeOffPaymentTypeName);

            var sum = order.ResultSum;
            // The item is added and submitted before the register status is read, and none of the
            // failure branches below removes it.
            session.AddPaymentItem(sum, writeOffPaymentItemAdditionalDataModel, paymentType, order);
            if (session.HasChanges)
                ctx.ScopedOperationService.SubmitChanges(session, cashierId);
            
            var error = string.Empty;
            var cashRegisterSessionState = ctx.ScopedOperationService.TryGetCashRegisterStatus(cashierId, logger);
            if (settings.DevParams.CashRegisterExceededStatusEnabled)
            {
                logger.Warn("Launched simulates exceeding the shift time on a cash register!");
                cashRegisterSessionState = 2;
            }
            
            var result = Brarovo.Front.Api.TordeNo.Common.Enums.PayOrderStatus.Failed;
            //Cash register has been opened
            if (cashRegisterSessionState == 1)
            {
                logger.Trace("Try call TryPayOrder.");
                // The order is re-read only on this path, so TryPayOrder sees the submitted
                // write-off payment.
                order = ctx.ScopedOperationService.GetOrderById(order.Id);
                result = paymentService.TryPayOrder(ctx.ScopedOperationService, order, cashierId, out error, null);
            }
            //Cash register has been exceeded
            else if (cashRegisterSessionState == 2)
            {
                result = Brarovo.Front.Api.TordeNo.Common.Enums.PayOrderStatus.Failed;
                logger.Error("Cash register has been exceeded.");
                error = InternalMessage.PaymentErrorCashShiftExceeded;
            }
            //Cash register has been closed
            else if (cashRegisterSessionState == 0)
            {
                result = Brarovo.Front.Api.TordeNo.Common.Enums.PayOrderStatus.Failed;
                logger.Error("Cash register was closed.");
                error = InternalMessage.PaymentErrorCashSessionClosed;
            }
            //Cash register has never been opened
            else
            {
                result = Brarovo.Front.Api.TordeNo.Common.Enums.PayOrderStatus.Failed;
                logger.Warn("Cash register not initialized.");
                error = InternalMessage.PaymentErrorFiscalPrinterUnavailable;
            }
            
            // Paid is the written-off total in minor units: 1234.56 gives 123456, and the int cast
            // drops any fraction below a cent.
            var resultDto = new AddTenderCommandResult()
            {
                Paid = (int)(sum * 100),
                Change = 0,
                NonFiscalReceiptPrintedError = false
            };
            
            switch (result)
            {
                case Brarovo.Front.Api.TordeNo.Common.Enums.PayOrderStatus.PaidSuccess:
                    resultDto.NonFiscalReceiptPrintedError = false;
                    commandResult.Ok(resultDto.Serialize());
                    break;
                case Brarovo.Front.Api.TordeNo.Common.Enums.PayOrderStatus.PaidSuccessButNotPrintedNonFiscalReceipt:
                    resultDto.NonFiscalReceiptPrintedError = true;
                    commandResult.Ok(resultDto.Serialize());
                    break;
                case Brarovo.Front.Api.TordeNo.Common.Enums.PayOrderStatus.Failed:
                    commandResult.Error(error, true);
                    break;
            }

            return commandResult;
        }
        
            /// <summary>
            /// When the name matches the configured employee-meals payment type, ignoring case, the
            /// configured write-off reason is returned; any other name serves as its own reason.
            /// </summary>
            private string GetWriteOffReason(string writeOffPaymentTypeName)
        {
            if (string.Equals(writeOffPaymentTypeName, settings.PaymentTypes.EmployeeMealsPaymentTypeName,
                StringComparison.OrdinalIgnoreCase))
                return settings.ItemRemovalOptions.EmployeeMealsWriteOffReason;

            return writeOffPaymentTypeName;
        }
    }
}
