/*
 * Validation rule that passes only when the cash register reports the open status code. It reads
 * the status through TryGetCashRegisterStatus. When the developer flag is set, it replaces that
 * status with the exceeded code. Code 1 returns, while codes 2 and 0 throw with their own
 * messages. A null status or any other code throws the fiscal-printer-unavailable exception.
 * CashRegisterSessionService clears the developer flag after a successful shift close.
 */
using System;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Entities.Exceptions;

namespace CommandProcessorComponent.ValidationRules
{
    /// <summary>
    /// Passes when CashRegister is open. In other case throws <see cref="BusinessValidationException"/>.
    /// </summary>
    public class IsCashRegisterOpened : IValidationRule
    {
        #region Settings

        private readonly IOperationService operationService;
        private readonly ILogger log;
        private readonly Settings settings;
        /// <summary>
        /// Numeric status values compared against the result of TryGetCashRegisterStatus.
        /// </summary>
        private const int CashStatusClose = 0;
        private const int CashStatusOpen = 1;
        private const int CashStatusExceeded = 2;

        #endregion

        #region ctor

        public IsCashRegisterOpened(
            IOperationService operationService,
            ILogger log,
            Settings settings)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }        
        #endregion        

        public void Validate(ICredentials credentials)
        {
            var status = operationService.TryGetCashRegisterStatus(credentials, log);
            // The override applies even when the real status is open or null, so every validation
            // fails with the exceeded message while the flag is set.
            if (settings.DevParams.CashRegisterExceededStatusEnabled)
            {
                log.Warn("Launched simulates exceeding the shift time on a cash register!");
                status = CashStatusExceeded;
            }

            // A code with no matching case, such as 3, leaves the switch without returning and
            // ends at the uninitialized branch below.
            if (status != null)
            {
                switch (status.Value)
                {
                    case CashStatusOpen:
                        return;
                    case CashStatusExceeded:
                        log.Warn("Cash register has been exceeded.");
                        throw new BusinessValidationException(
                            InternalMessage.CannotCreateOrderCashSessionExceeded,
                            true);
                    case CashStatusClose:
                        log.Warn("Cash register was closed.");
                        throw new BusinessValidationException(
                            InternalMessage.CannotCreateOrderCashSessionClosed,
                            true);
                }
            }

            // Reached for a null status and for any code other than 0, 1 or 2.
            log.Warn("Cash register not initialized.");
            throw new BusinessValidationException(
                InternalMessage.CannotCreateOrderFiscalPrinterUnavailable,
                true);
        }
    }
}
