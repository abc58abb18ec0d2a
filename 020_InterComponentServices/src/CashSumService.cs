/*
 * Tracks how much cash has gathered in the drawer since the last collection on this terminal,
 * storing its figures as operation-service custom data. Keys combine the class name with the
 * terminal id, so each terminal keeps its own last-collection sum and session number. Initialize
 * clears the stored session number and must run first, because SaveIncasSum and NeedCashCollection
 * throw until it has. SaveIncasSum records the current cafe-session cash sum as the baseline.
 * NeedCashCollection returns true when cash has grown past that baseline by more than the limit,
 * at most once per cafe session number.
 */
using System;
using System.Globalization;
using System.Linq;
using Entities.Models;
using NLog;
using Brarovo.Front.Api;

namespace InterComponentServices
{
    public class CashSumService : IRequiredInitialization
    {
        #region fields

        private const string SumVariableNamePostfix = "LastIncassationSum";
        private const string SessionVariableNamePostfix = "LastIncassationSession";

        private readonly ILogger logger;
        private readonly IOperationService operationService;
        private readonly string sessionExternalKey;
        private readonly string sumExternalKey;

        #endregion

        #region constructors

        public CashSumService(IOperationService operationService, CashConfiguration cashConfiguration, ILogger logger)
        {
            if (cashConfiguration == null) 
                throw new ArgumentNullException(nameof(cashConfiguration));

            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Guid format "D" gives the hyphenated 36-character form, producing keys such as
            // CashSumService_<terminal id>_LastIncassationSum.
            var keyPrefix = nameof(CashSumService) + "_" + cashConfiguration.TerminalId.ToString("D");

            sumExternalKey = $"{keyPrefix}_{SumVariableNamePostfix}";
            sessionExternalKey = $"{keyPrefix}_{SessionVariableNamePostfix}";
        }

        #endregion

        #region Implementation of IRequiredInitialization

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            // Clearing the session key at startup means the first limit breach after a restart is
            // reported again, even within the session that triggered it before the restart.
            operationService.TryRemoveCustomDataWithException(sessionExternalKey);
            IsInitialized = true;

            logger.Debug("{0} was init with keys: {1} - {2}, {3} - {4}", nameof(CashSumService),
                nameof(sumExternalKey), sumExternalKey,
                nameof(sessionExternalKey), sessionExternalKey);
        }

        #endregion

        public void SaveIncasSum()
        {
            if (!IsInitialized)
                throw new InvalidOperationException($"{nameof(CashSumService)} is not initialized");

            // Only the first point of sale is used. Without a cash register, or without a cafe
            // session, nothing is stored and the previous baseline stays.
            var cashRegisterInfo =
                operationService.GetHostTerminalPointsOfSale().FirstOrDefault()?.CashRegister;

            if (cashRegisterInfo == null)
                return;

            var cafeSession = operationService.TryGetCafeSessionByCashRegister(cashRegisterInfo);

            if (cafeSession != null)
            {
                var cashSum = operationService.GetHostTerminalCafeSessionCashSum(cafeSession);
                // Invariant culture keeps the decimal separator as a dot, so NeedCashCollection
                // parses the value the same way whatever the machine culture.
                operationService.AddOrUpdateCustomDataWithException(sumExternalKey, cashSum.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Records which cafe session number already triggered a collection, so the same session is
        /// not reported twice.
        /// </summary>
        private void SaveSession(int lastIncasSession)
        {
            operationService.AddOrUpdateCustomDataWithException(sessionExternalKey, lastIncasSession.ToString());
        }

        public bool NeedCashCollection(decimal cashSumLimit)
        {
            if (!IsInitialized)
                throw new InvalidOperationException($"{nameof(CashSumService)} is not initialized");

            try
            {
                var cashRegisterInfo =
                    operationService.GetHostTerminalPointsOfSale().FirstOrDefault()?.CashRegister;

                if (cashRegisterInfo == null)
                    return false;

                var cafeSession = operationService.TryGetCafeSessionByCashRegister(cashRegisterInfo);

                if (cafeSession != null)
                {
                    var sessionExternalData = operationService.TryGetCustomDataWithException(sessionExternalKey);
                    // If the key is missing or holds no number, lastIncasSession stays 0, so any
                    // session numbered other than 0 can trigger.
                    int.TryParse(sessionExternalData, out var lastIncasSession);

                    var sumExternalData = operationService.TryGetCustomDataWithException(sumExternalKey);
                    // Without a stored baseline, from a successful SaveIncasSum, the check is
                    // skipped and a warning is logged.
                    if (decimal.TryParse(sumExternalData, NumberStyles.Number, CultureInfo.InvariantCulture, out var lastIncasSum))
                    {
                        var cashSum = operationService.GetHostTerminalCafeSessionCashSum(cafeSession);

                        // Example: stored sum 1000, limit 500, current sum 1600 in session 7,
                        // stored session 6. Since 1600 > 1500 and 6 != 7, session 7 is saved and
                        // true is returned. A second call in session 7 returns false until the
                        // session number changes.
                        if (cashSum > lastIncasSum + cashSumLimit && lastIncasSession != cafeSession.Number)
                        {
                            SaveSession(cafeSession.Number);
                            return true;
                        }
                    }
                    else
                        logger.Warn("Could not get external data by key {0}.", sumExternalKey);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a custom-data read error, is logged and treated as no
                // collection needed.
                logger.Error(ex);
                return false;
            }

            return false;
        }
    }
}
