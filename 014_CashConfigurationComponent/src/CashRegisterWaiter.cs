/*
 * Blocks until the cash register answers a status request or a timeout given in minutes passes.
 * Wait polls IsCashRegisterInit through SpinWait.SpinUntil. Each failed request sleeps before
 * returning, so retries come roughly every two seconds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Extensions;

namespace CashConfigurationComponent
{
    public class CashRegisterWaiter
    {
        private readonly Brarovo.Front.Api.Data.Device.ICashRegisterInfo cashRegister;
        private readonly int cashRegisterGetStatusTimeoutInMinutes;
        private readonly ILogger logger;
        private readonly IOperationService operationService;

        /// <summary>
        /// Delay in milliseconds after each failed status request.
        /// </summary>
        private readonly int cashRegisterStatusTriesDelay = 2000;

        public CashRegisterWaiter(IOperationService operationService, ILogger logger,
            int cashRegisterGetStatusTimeoutInMinutes)
        {
            // Zero is allowed: SpinUntil still evaluates the condition once, so a zero timeout
            // means a single try.
            if (cashRegisterGetStatusTimeoutInMinutes < 0)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(cashRegisterGetStatusTimeoutInMinutes),
                    "Cash Register timeout must be greater than or equal to zero.");
            }
            this.cashRegisterGetStatusTimeoutInMinutes = cashRegisterGetStatusTimeoutInMinutes;
            this.logger = logger;

            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            // The register from the first point of sale is looked up once here and reused for
            // every poll.
            cashRegister = operationService.GetHostTerminalPointsOfSale()[0].CashRegister;
        }

        public bool Wait()
        {
            bool cashRegisterIsInit = false;

            // The lambda stores each attempt's result in the captured local. Because a failed try
            // sleeps 2000 ms, the wait can end up to that long after the timeout.
            SpinWait.SpinUntil(() => cashRegisterIsInit = IsCashRegisterInit(),
                TimeSpan.FromMinutes(cashRegisterGetStatusTimeoutInMinutes));

            if (!cashRegisterIsInit)
                logger.Warn("Could not get cash register status. From: {0}, with id: {1}", cashRegister.FriendlyName,
                    cashRegister.Id);

            return cashRegisterIsInit;
        }

        private bool IsCashRegisterInit()
        {
            try
            {
                operationService.GetCashRegisterStatus(cashRegister, new List<CashRegisterStatusField>
                {
                    CashRegisterStatusField.UnclosedCashShiftId
                }, operationService.AuthenticateByPin("PIN_PLACEHOLDER"));

                // Any status response counts as ready; the returned values are not inspected.
                return true;
            }
            catch
            {
                Thread.Sleep(cashRegisterStatusTriesDelay);
                return false;
            }
        }
    }
}
