/*
 * Turns events from orders, products, the stop list, saved orders, the cash register,
 * configuration, batch terminals and the card reader into text notifications, and hands them one
 * at a time to the output message. Each handler builds a "<type> <payload>" string and calls
 * SendNotification. That call waits for the single slot guarded by the empty semaphore, stores the
 * text and an optional order DTO in public properties, and releases full. GetNotification takes
 * full and switches the state so the output message can read the properties.
 * OutputNotificationAction then frees the slot and waits for the next notification.
 */
using ComponentBase;
using Entities.Models;
using InterComponentContracts.Dto.CafeSession;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Services;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace NotifierComponent {
    /// <summary>
    /// WaitForStart enables the input message. SendNotification is set once a notification is
    /// stored and stays set unless InitComponent runs again, so the subscription step does not
    /// repeat.
    /// </summary>
    public enum NotifierComponentStates {
        WaitForStart,
        SendNotification
    }

    public class NotifierComponent : Component {
        #region Logger

        private static readonly NLog.ILogger Log = NLog.LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// May be null; the cash-register subscription is then skipped.
        /// </summary>
        private readonly InterComponentServices.CashRegisterMonitor cashRegMonitor;
        /// <summary>
        /// Cancelled in Dispose to end the 100 ms polling loops in SendNotification and
        /// GetNotification and the card-reader loop.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private readonly LightningConfigManagerClient configManagerClient;
        private readonly CashConfiguration configuration;
        /// <summary>
        /// Count 1 while the notification slot is free. A producer takes it before writing the
        /// properties, and OutputNotificationAction gives it back after the output message has read
        /// them.
        /// </summary>
        private readonly Semaphore empty = new Semaphore(1, 1);
        /// <summary>
        /// Count 1 once a notification has been stored, and GetNotification takes it; the initial 0
        /// means nothing is pending at start.
        /// </summary>
        private readonly Semaphore full = new Semaphore(0, 1);
        /// <summary>
        /// Created only when manager authorization uses CardOposMode; null otherwise.
        /// </summary>
        private readonly IMailBox msrMail;
        private readonly INotificationService notificationService;
        private readonly IOperationService operationService;
        private readonly OrderMapService orderMapService;
        private readonly IOrderCacheRepository savedOrderRepository;
        private readonly Settings settings;

        /// <summary>
        /// Holds every Rx subscription so that Dispose ends them together.
        /// </summary>
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();
        private NotifierComponentStates componentNotifierComponentState;

        public NotifierComponent(INotificationService notificationService, OrderMapService orderMapService,
            CashConfiguration configuration, IOrderCacheRepository savedOrderRepository, Settings settings,
            LightningConfigManagerClient configManagerClient, IOperationService operationService,
            InterComponentServices.CashRegisterMonitor cashRegMonitor = null)
        {
            // Six dependencies are required. operationService and cashRegMonitor are stored as
            // given, and cashRegMonitor is tested for null where it is used.
            this.notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            this.savedOrderRepository = savedOrderRepository ?? throw new ArgumentNullException(nameof(savedOrderRepository));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.configManagerClient = configManagerClient ?? throw new ArgumentNullException(nameof(configManagerClient));
            this.operationService = operationService;
            this.cashRegMonitor = cashRegMonitor;

            // The input message sets up the subscriptions and the output message publishes each
            // stored notification; both call back into this instance.
            var inputMessage = new InputNotifierStartMessage(this);
            Messages.Add(inputMessage);

            var notificationMessage = new OutputNotificationMessage(this);
            Messages.Add(notificationMessage);

            if (settings.ManagerAuthorization.ManagerAuthorizationMethod == AuthorizationTypes.CardOposMode)
            {
                // The mailbox and its reader loop exist only in card OPOS mode, and the loop runs
                // on the thread pool until cts is cancelled.
                msrMail = Integration.Communication.PluginMailBoxFactory.CreateInstance(Log, "CalvaraMsr", 1000, false, true);

                ThreadPool.QueueUserWorkItem(_ => { this.ProcessMsrNotify(); });
            }
        }

        /// <summary>
        /// Text of the current notification as "&lt;type&gt; &lt;payload&gt;"; SendNotification
        /// writes it and the output message's Write reads it while the slot is held.
        /// </summary>
        public string SerializedNotificationData { get; private set; }

        /// <summary>
        /// Order DTO for an OrderChanged notification. SendNotification overwrites it on every
        /// call, so it is null for every other type.
        /// </summary>
        public OrderDto OrderDataToSend { get; private set; }

        public override void InitComponent() {
            // Makes the input message's condition true, so its subscription step can run.
            this.componentNotifierComponentState = NotifierComponentStates.WaitForStart;
        }

        /// <summary>
        /// Subscribes to every enabled source, then blocks in GetNotification. This call therefore
        /// does not return until the first notification is stored or cts is cancelled.
        /// </summary>
        public void InputStartNotificationsAction()
        {
            Log.TraceMethodStart(nameof(this.InputStartNotificationsAction));

            Log.Trace("Subscribe to {@NotificationName} notification...", nameof(this.notificationService.OrderChanged));
            this.subscriptions.Add(this.notificationService.OrderChanged.Subscribe(this.OnOrderChanged));

            Log.Trace("Subscribe to {@NotificationName} notification...", nameof(this.notificationService.StopListProductsRemainingAmountsChanged));
            this.subscriptions.Add(this.notificationService.StopListProductsRemainingAmountsChanged.Subscribe(this.OnStopListChanged));

            Log.Trace("Subscribe to {@NotificationName} notification...", nameof(this.notificationService.ProductChanged));
            this.subscriptions.Add(this.notificationService.ProductChanged.Subscribe(this.OnProductChanged));

            Log.Trace("Subscribe to {@NotificationName} notification...", nameof(this.savedOrderRepository.OnOrderCountChanged));
            this.subscriptions.Add(this.savedOrderRepository.OnOrderCountChanged.Subscribe(this.OnOrderCountChanged));

            // This subscription is made on a pool thread and its errors are logged there, so a
            // failure cannot stop the remaining subscriptions or the first wait.
            TrySubscribeToBeforeCustomDataClear();

            // The register is watched only when the configuration includes one and a monitor was
            // supplied. ObserveOn moves handling to the task pool, so the monitor's thread is not
            // held while SendNotification waits for the slot.
            if (this.configuration.IsConfigWithCashRegister && this.cashRegMonitor != null)
            {
                Log.Trace("Subscribe to {@NotificationName} notification...", nameof(this.cashRegMonitor.OnCashRegisterStatusChanged));
                this.subscriptions.Add(
                    this.cashRegMonitor.OnCashRegisterStatusChanged
                        .ObserveOn(System.Reactive.Concurrency.TaskPoolScheduler.Default)
                        .Subscribe(this.OnCashRegisterSessionChanged));
            }

            // Both external subscriptions use operationService, and their string payloads are
            // handled on the task pool like the cash-register events.
            if (settings.PluginSettings.LightningConfigManagerFeatureEnabled)
            {
                Log.Trace("Subscribe to {@NotificationName} notification...", "ConfigurationChanged");
                this.subscriptions.Add(
                    this.operationService.GetExternalNotificationSubscription("ConfigurationChanged")
                        .ObserveOn(System.Reactive.Concurrency.TaskPoolScheduler.Default)
                        .Subscribe(this.OnConfigurationChanged));
            }

            if (settings.DTRunner.DTRunnerEnabled)
            {
                Log.Trace("Subscribe to {@NotificationName} notification...", "BatchTerminalStatusChangeNotification");
                this.subscriptions.Add(
                    this.operationService.GetExternalNotificationSubscription("BatchTerminalStatusChangeNotification")
                        .ObserveOn(System.Reactive.Concurrency.TaskPoolScheduler.Default)
                        .Subscribe(this.OnDtRunnerRebalancingCompleted));
            }

            Log.Trace("Try to get notification...");
            // Blocks until a notification is stored or cts is cancelled.
            GetNotification();

            Log.TraceMethodEnd(nameof(InputStartNotificationsAction));
        }

        private void TrySubscribeToBeforeCustomDataClear()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    Log.Trace("Try to subscribe to {@NotificationName} notification...", nameof(this.notificationService.BeforeCustomDataClear));
                    // CompositeDisposable.Add is thread-safe, so adding from this pool thread is
                    // allowed; after Dispose, Add disposes the new subscription at once.
                    subscriptions.Add(this.notificationService.BeforeCustomDataClear.Subscribe(this.BeforeCustomDataClearHandler));
                    Log.Trace("Subscribed to {@NotificationName} notification!", nameof(this.notificationService.BeforeCustomDataClear));
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            });
        }

        /// <summary>
        /// Returns the custom-data keys that belong to this terminal, or an empty array on any
        /// error so that nothing is claimed.
        /// </summary>
        private System.Collections.Generic.IReadOnlyCollection<string> BeforeCustomDataClearHandler(System.Collections.Generic.IDictionary<string, string> data)
        {
            try
            {
                Log.TraceArgument(nameof(this.BeforeCustomDataClearHandler), data, nameof(this.BeforeCustomDataClearHandler));

                // A key is kept when it occurs inside TerminalId formatted with "D", so both the
                // full ID and any fragment of it match.
                var ownTerminalCustomData = data
                    .Keys
                    .Where(k => this.configuration.TerminalId.ToString("D").Contains(k))
                    .ToList();

                Log.TraceArgument("OwnTerminalCustomData", ownTerminalCustomData, nameof(this.BeforeCustomDataClearHandler));
                return ownTerminalCustomData;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return Array.Empty<string>();
            }
        }

        private void OnDtRunnerRebalancingCompleted(string data)
        {
            // Like every handler here, this one catches and logs all exceptions so they do not
            // propagate back into the notification source.
            try
            {
                var log = "Method {@MethodName} received notification with data {@NotificationData}";
                Log.Debug(log, nameof(this.OnDtRunnerRebalancingCompleted), data);

                var notificationType = "DtRunnerRebalancingCompleted";
                // The payload is forwarded as received after the type word.
                var serializedData = $"{notificationType} {data}";
                SendNotification(serializedData);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private void OnConfigurationChanged(string message)
        {
            try
            {
                // Blank payloads are logged and dropped, and no report or notification is
                // produced.
                if (string.IsNullOrWhiteSpace(message))
                {
                    Log.Warn("Notification {0} was null or empty or whitespace", nameof(this.OnConfigurationChanged));
                    return;
                }

                Log.Debug("Listener {0} received notification: {1}", nameof(this.OnConfigurationChanged), message);
                // int.Parse throws on non-numeric text; the catch logs it and neither the report
                // nor the notification is sent. For "12" the notification is "ConfigUpdate 12".
                var terminalId = int.Parse(message);

                // The report goes out before SendNotification, which can block until the slot is
                // free, so a pending notification does not delay it.
                configManagerClient.TrySendReport(
                    new ConsumerReportRequestDto(
                        terminalId, ConsumerReportTypeDto.OperationResult,
                        $"Уведомление было получено {nameof(NotifierComponent)}"));

                var notificationType = "ConfigUpdate";
                var serializedData = $"{notificationType} {terminalId}";
                SendNotification(serializedData);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Waits on the mailbox with the token until cts is cancelled. Null content is skipped, and
        /// each JSON message that deserializes to a non-null MsrEventData becomes a card-read
        /// notification.
        /// </summary>
        private void ProcessMsrNotify() {
            while (!cts.IsCancellationRequested) {
                var message = this.msrMail?.WaitContent(cts.Token);
                if (message != null) {
                    var data = JsonConvert.DeserializeObject<MsrEventData>(message);
                    if (data != null) {
                        this.OnMsrCardRead(data);
                    }
                }
            }
        }

        private void OnProductChanged(IProduct obj)
        {
            try
            {
                var notificationType = "ProductChanged";
                // The log text is also the payload after the type word.
                var log = $"Product {obj.Name} with number {obj.Number} was changed";
                Log.Debug(log);
                var serializedData = $"{notificationType} {log}";
                SendNotification(serializedData);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private void OnStopListChanged(VoidValue obj)
        {
            try
            {
                var notificationType = "StopListProductsRemainingAmountsChanged";
                // The payload is fixed text because the event carries no value.
                var log = "Stop list was changed";
                Log.Debug(log);
                var serializedData = $"{notificationType} {log}";
                SendNotification(serializedData);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private void OnCashRegisterSessionChanged(CashRegisterSessionState status)
        {
            try
            {
                Log.Info("Cash register session changed {@CashRegisterStatus}.", status);

                var notificationType = "CashRegisterSessionStatusChanged";
                // Only SessionState is copied into the DTO, and the payload is that DTO serialized
                // as XML.
                var cashRegisterSessionStateDto = new CashRegisterSessionStateDto { SessionState = status.SessionState };
                var serializedData = $"{notificationType} {XmlSerializerHelper.Serialize(cashRegisterSessionStateDto)}";
                SendNotification(serializedData);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private void OnOrderCountChanged(int newAutoOrderCount)
        {
            try
            {
                Log.Info("New auto order count: {@Count}.", newAutoOrderCount);

                var notificationType = "OrdersCountChanged";
                // For a count of 3 the notification is "OrdersCountChanged 3".
                var serializedData = $"{notificationType} {newAutoOrderCount}";
                SendNotification(serializedData);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private void OnMsrCardRead(MsrEventData obj)
        {
            try
            {
                var notificationType = "MsrCardDataWasRead";
                // The card data arrives from the mailbox as JSON but is sent on as XML.
                var notificationData = XmlSerializerHelper.Serialize(obj);
                var serializedData = $"{notificationType} {notificationData}";
                SendNotification(serializedData);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private void OnOrderChanged(EntityChangedEventArgs<IOrder> obj)
        {
            try
            {
                var watch = Stopwatch.StartNew();

                Log.Info("Order changed. Number: {@OrderNumber} Rev: {@OrderRevision} Type: {@OrderEventType}",
                    obj.Entity.Number, obj.Entity.Revision, obj.EventType);

                // Only updates made by this terminal are forwarded; other event types and changes
                // from other terminals are only logged.
                if (obj.EventType == EntityEventType.Updated && obj.Entity.LastChangedTerminalId == this.configuration.TerminalId)
                {
                    var orderDto = this.orderMapService.Create(obj.Entity);
                    // The text is the type word with a trailing space and no payload; the order
                    // itself travels as the DTO in OrderDataToSend.
                    SendNotification("OrderChanged" + " ", orderDto);
                }

                watch.Stop();
                Log.Debug("{@MethodName} method elapsed: {@ElapsedMilliseconds} ms.",
                    nameof(this.OnOrderChanged), watch.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        public bool InputStartNotificationsCondition()
        {
            return this.componentNotifierComponentState == NotifierComponentStates.WaitForStart;
        }

        /// <summary>
        /// Polls full in 100 ms steps so that cancellation is noticed. A stored notification
        /// switches the state that enables the output message, while cancellation returns with the
        /// state unchanged.
        /// </summary>
        private void GetNotification() {
            while (!this.cts.IsCancellationRequested) {
                if (this.full.WaitOne(100)) {
                    this.componentNotifierComponentState = NotifierComponentStates.SendNotification;
                    break;
                }
            }
        }

        public bool OutputNotificationCondition()
        {
            return this.componentNotifierComponentState == NotifierComponentStates.SendNotification;
        }

        /// <summary>
        /// Frees the slot for the next producer, then blocks until that producer has stored its
        /// notification; the state stays SendNotification throughout.
        /// </summary>
        public void OutputNotificationAction()
        {
            this.empty.Release();
            this.GetNotification();
        }


        /// <summary>
        /// Waits for the free slot in 100 ms steps, overwrites both properties (orderData defaults
        /// to null), then releases full so GetNotification wakes. Because producers on different
        /// threads are serialized by empty, a second event waits until the output message has
        /// consumed the first.
        /// </summary>
        private void SendNotification(string message, OrderDto orderData = null)
        {
            try
            {
                while (!this.cts.IsCancellationRequested)
                {
                    if (this.empty.WaitOne(100))
                    {
                        this.SerializedNotificationData = message;
                        this.OrderDataToSend = orderData;
                        break;
                    }
                }
            }
            catch (Exception e) {
                Log.Error(e);
            }
            finally
            {
                this.full.Release();
            }
        }

        /// <summary>
        /// Cancels cts first so the wait loops stop. Each resource is then disposed in its own try
        /// so one failure does not skip the rest, and the subscriptions go last before the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                try
                {
                    this.cts.Cancel();
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    this.cts.Dispose();
                }

                try
                {
                    msrMail?.Dispose();
                }
                catch
                {
                    // ignored
                }

                try
                {
                    this.empty.Dispose();
                }
                catch
                {
                    // ignored
                }

                try
                {
                    this.full.Dispose();
                }
                catch
                {
                    // ignored
                }

                this.subscriptions.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
