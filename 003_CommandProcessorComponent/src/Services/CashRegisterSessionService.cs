/*
 * Opens and closes the fiscal shift on the cash register of the host terminal's first point of
 * sale. Each method authenticates either with a fixed service-manager PIN or with
 * ManagerCredentialsWorker's manager credentials, and then calls the operation service. A failed
 * result is turned into a BusinessValidationException that carries the result message. Closing
 * runs a Z report and then clears the developer flag that IsCashRegisterOpened uses to simulate an
 * exceeded shift.
 */
using Entities.Exceptions;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using System;
using System.Linq;

namespace CommandProcessorComponent.Services
{
    /// <summary>
    /// Сервис для работы с кассовой сессией.
    /// </summary>
    public class CashRegisterSessionService
    {
        /// <summary>
        /// Used for authentication only when asServiceManager is true.
        /// </summary>
        private const string ServiceManagerPin = "<service-manager-pin>";
        private readonly IOperationService operationService;
        private readonly ILogger logger;
        private readonly Settings settings;

        /// <summary>
        /// ctor
        /// </summary>
        public CashRegisterSessionService(
            IOperationService operationService,
            ILogger logger,
            Settings settings
        )
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        /// <summary>
        /// Открытие фискальной смены.
        /// </summary>
        public void OpenCashRegisterSession(bool asServiceManager = false)
        {
            // With no point of sale, cashRegisterNo is null and is passed on unchanged to the
            // operation service.
            var posManager = operationService.GetHostTerminalPointsOfSale().FirstOrDefault();
            var cashRegisterNo = posManager?.CashRegister;
            var userCreds = asServiceManager
                ? operationService.AuthenticateByPin(ServiceManagerPin)
                : ManagerCredentialsWorker.GetManagerCredentials();
            var result = operationService.OpenCashRegisterSession(cashRegisterNo, userCreds);
            if (!result.Success)
            {
                // A null message becomes an empty string so the exception always has text.
                throw new BusinessValidationException(result.Message ?? string.Empty, false);
            }
            // The default text starts with a colon because the log template writes it directly
            // after the method name.
            var message = string.IsNullOrEmpty(result.Message) ? ": FR day opened" : result.Message;
            logger.Info("{@MethodName}{@Message}", nameof(OpenCashRegisterSession), message);
        }

        /// <summary>
        /// Закрытие фискальной смены.
        /// </summary>
        public void CloseCashRegisterSession(bool asServiceManager = false)
        {
            logger.TraceMethodStart(nameof(CloseCashRegisterSession));
            var posManager = operationService.GetHostTerminalPointsOfSale().FirstOrDefault();
            var cashRegisterNo = posManager?.CashRegister;
            var userCreds = asServiceManager ? operationService.AuthenticateByPin(ServiceManagerPin) : ManagerCredentialsWorker.GetManagerCredentials();
            var result = operationService.DoZReport(cashRegisterNo, false, userCreds);
            // Logged before the success check, so failed Z reports are recorded as well.
            logger.Info("DoZReport result: {@Result}", result);
            if (!result.Success)
            {
                throw new BusinessValidationException(result.Message ?? string.Empty, false);
            }
            // Reached only after a successful Z report. If the Z report fails, the exceeded-status
            // simulation stays on.
            settings.DevParams.CashRegisterExceededStatusEnabled = false;
            logger.TraceMethodEnd(nameof(CloseCashRegisterSession));
        }
    }
}
