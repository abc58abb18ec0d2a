/*
 * Rolls the cash register session over by closing it and immediately opening it again, then
 * registers the current cashier once more. A BusinessValidationException is answered with its own
 * message. Any other exception is logged and answered with a fixed internal message.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;

namespace CommandProcessorComponent.CommandHandlers
{
    public class AutoShiftCashRegisterSessionCommandHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        private readonly CashRegisterSessionService cashRegisterSessionService;

        private readonly ILogger logger;

        public AutoShiftCashRegisterSessionCommandHandler(ILogger logger,
            CashierService cashierService,
            CashRegisterSessionService cashRegisterSessionService)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.cashRegisterSessionService = cashRegisterSessionService ?? throw new ArgumentNullException(nameof(cashRegisterSessionService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var commandResult = new CommandResult("AutoShiftCashRegisterSession");

            try
            {
                // Close runs first, and if it throws, the open is skipped and a catch block
                // reports the error. If the open throws after a successful close, nothing here
                // reopens the session.
                cashRegisterSessionService.CloseCashRegisterSession(true);
                cashRegisterSessionService.OpenCashRegisterSession(true);

                if (cashierService.IsCashierRegistered())
                {
                    // The user is looked up from the registered credentials before
                    // UnregisterCashier, so the same user can be registered again right after.
                    var cashier = ctx.ScopedOperationService.GetUser(cashierService.GetRegisteredCashierCredentials());
                    cashierService.UnregisterCashier();
                    cashierService.RegisterCashier(cashier);
                }

                logger.Info("AutoShiftCashRegisterSession successfully Close/Open FR day.");
                commandResult.Ok();
            }
            catch (Entities.Exceptions.BusinessValidationException businessValidationException)
            {
                logger.Error(businessValidationException);
                commandResult.Error(businessValidationException.Message);
            }
            catch (Exception error)
            {
                // For non-validation failures the caller receives only this fixed text, while the
                // exception itself goes to the log.
                var internalMessage = InternalMessage.AutoShiftReopenErrorServiceRequired;
                logger.Error(error, internalMessage);
                commandResult.Error(internalMessage);
            }

            return commandResult;
        }
    }
}
