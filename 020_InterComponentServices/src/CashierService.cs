/*
 * Keeps one registered cashier per terminal. It persists the cashier's badge number in
 * operation-service custom data so the registration survives restarts. Initialize looks that badge
 * up, drops the record when a cash-register configuration shows no responsible manager on the cafe
 * session, and authenticates the user with the PIN stored in their public external data.
 * RegisterCashier and UnregisterCashier open or close personal and cafe sessions around the stored
 * record, and the getters hand out the cached credentials and user. A user-change subscription
 * re-authenticates the cashier when their user record is updated. A static lock guards
 * registeredCashier in most paths, and Dispose releases the subscription.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using Entities.Exceptions;
using Entities.Models;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentServices
{
    public class CashierService : IRequiredInitialization, IDisposable
    {
        #region fields

        private const string DataKeyPrefix = "REGISTERED_CASHIER_ON_TERMINAL_";
        private const string BadgeKey = "BADGE_NUMBER";
        private const string PinKey = "AUTH_HASH";

        /// <summary>
        /// Static, so every instance in the process shares this one lock.
        /// </summary>
        private static readonly object LockObj = new object();

        private readonly string[] cashierPermissionCode;
        /// <summary>
        /// Called right after a cafe session opens, so the drawer's cash sum at that moment becomes
        /// the collection baseline.
        /// </summary>
        private readonly CashSumService cashSumWorker;
        private readonly CashConfiguration configuration;
        private readonly ILogger logger;
        private readonly IOperationService operationService;
        private readonly PrinterService printerService;
        private readonly IDisposable subscription;
        /// <summary>
        /// Includes the terminal id plus a suffix for configurations with or without a cash
        /// register, so the two modes keep separate records.
        /// </summary>
        private readonly string registeredCashierDataKey;

        // для поиска по бейджу, добавил кэширование
        private IUser cachedUser;
        /// <summary>
        /// Badge number of the last successful lookup; it is paired with cachedUser.
        /// </summary>
        private string lastFindBadgeNumber;
        /// <summary>
        /// Null means no cashier is registered; it is assigned under LockObj in Initialize,
        /// RegisterCashier, UnregisterCashier and re-authentication.
        /// </summary>
        private RegisteredCashierData registeredCashier;

        #endregion

        #region constructors

        public CashierService(IOperationService operationService, ILogger logger, string[] cashierPermissionCode,
            CashSumService cashSumWorker, PrinterService printerService, CashConfiguration configuration)
        {
            // An empty array throws ArgumentException here, while a null array makes Any itself
            // throw ArgumentNullException.
            if (!cashierPermissionCode.Any())
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(cashierPermissionCode));

            this.cashierPermissionCode = cashierPermissionCode;
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.cashSumWorker = cashSumWorker ?? throw new ArgumentNullException(nameof(cashSumWorker));
            this.printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            registeredCashierDataKey = DataKeyPrefix + configuration.TerminalId.ToString("D") +
                                       (configuration.IsConfigWithCashRegister ? "_WITH_FR" : "_WITHOUT_FR");

            // The subscription starts in the constructor, so user-change events can arrive before
            // Initialize has run; until then registeredCashier is null and they are ignored.
            subscription = PluginContext.Notifications.UserChanged.Subscribe(OnUserChanged);
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            subscription.Dispose();
        }

        #endregion

        #region Implementation of IRequiredInitialization

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            // Holds the lock across lookup, cleanup and authentication, so no register or
            // unregister call can interleave with initialization.
            lock (LockObj)
            {
                IUser user = FindRegisteredCashier();

                if (configuration.IsConfigWithCashRegister)
                {
                    // Single throws unless the host terminal has exactly one point of sale in this
                    // configuration.
                    var cashRegisterInfo = operationService.GetHostTerminalPointsOfSale().Single().CashRegister;
                    var cafeSession = operationService.TryGetCafeSessionByCashRegister(cashRegisterInfo);
                    var cashier = cafeSession?.ResponsibleManager;

                    // A stored badge with no responsible manager on the cafe session means the
                    // record no longer matches the register, so it is deleted and the cashier is
                    // treated as unregistered.
                    if (user != null && cashier == null)
                    {
                        logger.Warn("User in externalData is not null, but iiko cashier was null.");
                        var result = operationService.TryRemoveCustomDataWithException(registeredCashierDataKey);
                        logger.Debug(
                            "Try Remove register cashier data by key {0} result: {1}", registeredCashierDataKey,
                            result.ToString());

                        user = null;
                    }
                }

                if (user != null)
                {
                    try
                    {
                        // If the PIN cannot be read or authentication throws, the stored record is
                        // removed and registeredCashier is not assigned in this branch.
                        ICredentials credentials = operationService.AuthenticateByPin(FindPinFromUser(user));
                        registeredCashier = RegisteredCashierData.CreateInstance(user, credentials);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(ex);
                        var remove = operationService.TryRemoveCustomDataWithException(registeredCashierDataKey);
                        logger.Debug("Remove register cashier data by key {@CustomDataKey} result: {@Result}",
                            registeredCashierDataKey, remove);
                    }
                }
                else
                    registeredCashier = null;

                IsInitialized = true;

                logger.Debug("{0} was init with variable: {1} - {2} {3} - {4}", nameof(CashierService),
                    nameof(registeredCashierDataKey), registeredCashierDataKey,
                    nameof(user), user?.Name ?? "null");
            }
        }

        private void OnUserChanged(Brarovo.Front.Api.Data.Common.EntityChangedEventArgs<IUser> obj)
        {
            try
            {
                logger.Debug("User was changed: {@User}", obj);

                // Creation events are ignored; only updates and removals of the registered
                // cashier's own user are handled.
                if (obj.EventType == Brarovo.Front.Api.Data.Common.EntityEventType.Created)
                    return;

                if (registeredCashier?.RegisteredCashierUser.Id == obj.Entity.Id)
                {
                    if (obj.EventType == Brarovo.Front.Api.Data.Common.EntityEventType.Updated)
                    {
                        logger.Debug("Try to re-authenticate the registered cashier.");

                        var pin = FindPinFromUser(obj.Entity);
                        // Without a readable PIN the current credentials are kept unchanged.
                        if (string.IsNullOrWhiteSpace(pin))
                            return;

                        lock (LockObj)
                        {
                            var reAuthSuccess = false;

                            try
                            {
                                var credentials = operationService.AuthenticateByPin(pin);
                                // On failure the previous credentials stay in place and only a
                                // warning is logged.
                                registeredCashier = RegisteredCashierData.CreateInstance(obj.Entity, credentials);
                                reAuthSuccess = true;
                            }
                            catch (Exception ex)
                            {
                                logger.Warn(ex);
                            }

                            logger.Debug("Re-authenticate status: {@Status}", reAuthSuccess);
                        }
                    }
                    else if (obj.EventType == Brarovo.Front.Api.Data.Common.EntityEventType.Removed)
                    {
                        // Removal only logs a warning; the registration and its credentials stay
                        // in memory and in custom data.
                        logger.Warn("Registered cashier was deleted! Check iiko office!");
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        #endregion

        #region ICashierService members

        public IUser RegisterCashier(IUser user)
        {
            lock (LockObj)
            {
                // Only one cashier can be registered at a time, so UnregisterCashier must run
                // first.
                if (registeredCashier != null)
                    throw new BusinessValidationException(InternalMessage.CashierAlreadyRegisteredOnTerminal);

                // Reloads the user by id, so the permission, PIN and session checks use current
                // data instead of the instance passed in.
                user = operationService.GetUserById(user.Id);
                if (!operationService.CheckPermissions(user, cashierPermissionCode))
                {
                    logger.Warn("User {@User} is not a cashier.", user);
                    throw new BusinessValidationException(InternalMessage.UserNotFound);
                }

                var pin = FindPinFromUser(user);
                if (string.IsNullOrWhiteSpace(pin))
                {
                    logger.Warn("User {@User} pin was null or empty. Check iikoOffice or iikoWeb configuration.", user);
                    throw new BusinessValidationException(InternalMessage.UserPinNotFound);
                }

                // Authenticates with the decoded PIN; the credentials obtained here open the
                // sessions below and are then cached with the user.
                var credentials = operationService.AuthenticateByPin(pin);

                // The personal session is opened only when it is not already open.
                if (!user.IsSessionOpen)
                    operationService.OpenPersonalSession(credentials);

                if (configuration.IsConfigWithCashRegister)
                {
                    //Для взаимодействия с ККТ текущему пользователю необходимо открыть кафе-сессию
                    operationService.TryOpenCashDrawer(credentials, logger);
                    operationService.OpenCafeSession(credentials);

                    // сохраняет после открытия смены данные по накопленной сумме в выдвижном ящике
                    cashSumWorker.SaveIncasSum();
                }

                // GetBadgeNumber throws when the user has no badge. Sessions are opened before
                // this point, and registeredCashier stays null because it is assigned only
                // afterwards.
                operationService.AddOrUpdateCustomDataWithException(registeredCashierDataKey, GetBadgeNumber(user));
                registeredCashier = RegisteredCashierData.CreateInstance(user, credentials);
            }

            return user;
        }

        private static string GetBadgeNumber(IUser user)
        {
            // TryGetValue leaves badgeNumber null when the key is absent, and the check below
            // turns that into an exception.
            user.PublicExternalData.TryGetValue(BadgeKey, out string badgeNumber);

            if (string.IsNullOrEmpty(badgeNumber))
                throw new BusinessValidationException($"Could not find the badge number for user: {user.Name}.");

            return badgeNumber;
        }

        /// <summary>
        /// When no cashier is registered here but the cafe session has a responsible manager, it
        /// authenticates as that manager with their stored PIN and closes the session. Without a
        /// PIN the session stays open.
        /// </summary>
        public void SynchronizeCashiers()
        {
            if (configuration.IsConfigWithCashRegister)
            {
                var cashRegisterInfo = operationService.GetHostTerminalPointsOfSale().Single().CashRegister;
                var cafeSession = operationService.TryGetCafeSessionByCashRegister(cashRegisterInfo);
                var cashier = cafeSession?.ResponsibleManager;

                //Если нет закрепленного кассира и есть открытая кафе-сессия - закрыть эту сессию и логировать об этом в журнал событий
                if (registeredCashier == null && cashier != null)
                {
                    logger.Warn("Try to synchronize cashiers...");

                    var pin = FindPinFromUser(cashier);
                    if (!string.IsNullOrWhiteSpace(pin))
                    {
                        var credentials = operationService.AuthenticateByPin(pin);

                        operationService.CloseCafeSession(credentials);
                        logger.Warn("Cashier was synchronized!");
                    }
                }
            }
        }

        public void UnregisterCashier()
        {
            lock (LockObj)
            {
                // Calling this with nothing registered is logged as an error and throws.
                if (registeredCashier == null)
                {
                    logger.Error("Cashier not registered!");
                    throw new BusinessValidationException(InternalMessage.CashierNotFound);
                }

                if (configuration.IsConfigWithCashRegister)
                {
                    var cashRegisterInfo = operationService.GetHostTerminalPointsOfSale().Single().CashRegister;
                    logger.Trace("Try to get report with key: {@ReportName}", "CAFE_SESSION_SUMMARY_REPORT");
                    // The summary report is fetched before closing, so it covers the session being
                    // closed. The drawer is then tried, the report printed, and the session closed
                    // with the cashier's credentials.
                    var document = operationService.GetReportMarkupById("CAFE_SESSION_SUMMARY_REPORT",
                        cashRegisterInfo);

                    //Предварительно, перед закрытием кафе-сессии:
                    operationService.TryOpenCashDrawer(registeredCashier.RegisteredCashierCredentials, logger); //попробуйте выдвинуть ящик
                    printerService.Print(document); //напечатайте отчет о закрытии кафе-сессии

                    operationService.CloseCafeSession(registeredCashier.RegisteredCashierCredentials);
                }

                // The stored badge and the in-memory cashier are cleared in both configurations,
                // with or without a cash register.
                operationService.TryRemoveCustomDataWithException(registeredCashierDataKey);
                registeredCashier = null;
            }
        }

        /// <summary>
        /// Returns the credentials cached at registration or re-authentication, and throws
        /// BusinessValidationException when no cashier is registered.
        /// </summary>
        public ICredentials GetRegisteredCashierCredentials()
        {
            lock (LockObj)
            {
                if (registeredCashier == null)
                    throw new BusinessValidationException("Could not found cashier credentials.");

                return registeredCashier.RegisteredCashierCredentials;
            }
        }

        public IUser GetRegisteredCashierUser()
        {
            lock (LockObj)
            {
                if (registeredCashier == null)
                    throw new BusinessValidationException("Could not found cashier user.");

                return registeredCashier.RegisteredCashierUser;
            }
        }

        /// <summary>
        /// Reads under the lock so the answer matches the state left by any register or unregister
        /// call in progress.
        /// </summary>
        public bool IsCashierRegistered()
        {
            lock (LockObj)
            {
                return registeredCashier != null;
            }
        }

        #endregion

        #region private members

        /// <summary>
        /// Returns null when no badge is stored or no user carries it, which Initialize treats as
        /// no registered cashier.
        /// </summary>
        private IUser FindRegisteredCashier()
        {
            IUser user = null;

            var badgeNumber = operationService.TryGetCustomDataWithException(registeredCashierDataKey);

            if (!string.IsNullOrWhiteSpace(badgeNumber))
            {
                user = FindUserByBadgeNumber(badgeNumber);
                logger.Info("Was found user: {@User} by cashier data: {@CashierData}", user, badgeNumber);
            }

            return user;
        }

        /// <summary>
        /// A repeat call with the same badge returns the cached user without querying GetUsers
        /// again. Misses are not cached, so an unknown badge is searched every time.
        /// </summary>
        public IUser FindUserByBadgeNumber(string badgeNumber)
        {
            if (string.IsNullOrWhiteSpace(badgeNumber))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(badgeNumber));

            //кэширование
            if (!string.IsNullOrWhiteSpace(lastFindBadgeNumber) && lastFindBadgeNumber == badgeNumber)
                return cachedUser;

            // Scans GetUsers(false), and the first user whose public external data holds exactly
            // this badge is taken.
            var user =
                operationService
                    .GetUsers(false)
                    .FirstOrDefault(u => u.PublicExternalData.ContainsKey(BadgeKey)
                                     && u.PublicExternalData[BadgeKey] == badgeNumber);

            if (user != null)
            {
                lastFindBadgeNumber = badgeNumber;
                cachedUser = user;
            }

            return user;
        }

        /// <summary>
        /// The stored PIN is Base64 text of UTF-8 bytes. Missing external data or a blank value
        /// gives null, and a value that is not valid Base64 makes Convert.FromBase64String throw
        /// FormatException.
        /// </summary>
        private string FindPinFromUser(IUser user)
        {
            if (user.PublicExternalData == null)
                return null;

            if (!user.PublicExternalData.TryGetValue(PinKey, out string pin) || string.IsNullOrWhiteSpace(pin))
                return null;

            var encodedPin = pin;
            var initialBytes = Convert.FromBase64String(encodedPin);

            return System.Text.Encoding.UTF8.GetString(initialBytes);
        }

        #endregion
    }
}
