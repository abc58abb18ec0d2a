/*
 * Drives the UI start-up sequence and watches a health-check exchange. The state goes from
 * StartUserActions to WaitGraphicInitialized, StartScreenReceiver,
 * StartHealthCheckReceiverNotifications, StartHealthCheckSenderNotifications and then Wait. Each
 * step is gated by a Condition method and advanced by the matching Action, and the message objects
 * built in the constructor receive this instance. After that, the sender, receiver and ticker
 * inputs are accepted in any state. They compare the last sent command with the received reply,
 * both written from outside this class, to switch the view between progress and timeout screens
 * through UpdateView, and finally to move to SendInputAction once initialisation completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

#pragma warning disable
namespace ComponentsLightning
{
    /// <summary>
    /// Компонент, считывающий состояния и рассылающий результат UI
    /// </summary>
    public class UIControllerComponent : Component
    {
        private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Состояния компонента
        /// </summary>
        public enum UIControllerStates
        {
            StartUserActions, // Запускаем действия view
            WaitGraphicInitialized, // Ждем запуска движка
            StartScreenReceiver, // Запускаем получения
            /// <summary>
            /// The start-up actions reach StartHealthCheckReceiverNotifications before this state,
            /// even though this one is declared first.
            /// </summary>
            StartHealthCheckSenderNotifications, // Запускаем отправку
            StartHealthCheckReceiverNotifications, // Запускаем получения
            UpdateView, // Обновляем
            Wait, // Ждем
            SendInputAction, // Отправляем
        }

        /// <summary>
        /// None means no overlay, Timeout means a not-responding message is shown, and
        /// Initialization means stages are still loading; Initialization takes precedence over
        /// Timeout in InputTickerAction.
        /// </summary>
        private enum ErrorState
        {
            None,
            Timeout,
            Initialization
        }

        private UIControllerStates componentState;

        /// <summary>
        /// Текущее состояние компонента
        /// </summary>
        public UIControllerStates ComponentState
        {
            get
            {
                return componentState;
            }
            // Every transition in this class goes through this setter, so each one is traced.
            set
            {
                Log.Trace("Новое состояние: {0}", value);
                componentState = value;
            }
        }

        /// <summary>
        /// Настройки сервиса
        /// </summary>
        private readonly Settings settings;

        /// <summary>
        /// Последняя отправленная команда
        /// </summary>
        public string SentHealthCheckCommand;

        /// <summary>
        /// Время отправки последней команды
        /// </summary>
        public DateTime SentHealthCheckCommandTime;

        /// <summary>
        /// Время отправки последней команды, установленное при переподключении
        /// </summary>
        public DateTime? SentHealthCheckCommandTimeStart;

        /// <summary>
        /// Полученные данные
        /// </summary>
        public string ReceivedHealthCheckData;

        /// <summary>
        /// Время получения данных
        /// </summary>
        public DateTime ReceivedHealthCheckTime;

        /// <summary>
        /// Error text shown on the progress window; ShowProgress clears it and
        /// ShowErrorMessageInProgress sets it.
        /// </summary>
        public string errorMsg;

        /// <summary>
        /// Состояние инициализации вида в сериализованном виде
        /// </summary>
        public string loadStateSerialized;

        /// <summary>
        /// Both display helpers set this to Progress.
        /// </summary>
        public Data.WindowState WindowState;

        private ErrorState errorState = ErrorState.None;

        /// <summary>
        /// Set once the all-completed status has been shown one last time, so the next reply
        /// releases input instead of redrawing progress.
        /// </summary>
        private bool sentAllCompleted = false;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public UIControllerComponent(Settings settings)
        {
            // Read in IsCheckHealthTimeout and InputTickerAction, so it must be non-null once a
            // command has been sent.
            this.settings = settings;

            // The order of these adds decides the order in which Scheduler appends this
            // component's pairs, which can change which ready pair it tries first.
            Data.InputGraphicInitializedMessage message1 = new Data.InputGraphicInitializedMessage(this);
            messages.Add(message1);

            Data.OutputViewUpdateMessage message2 = new Data.OutputViewUpdateMessage(this);
            messages.Add(message2);

            Data.OutputStartUserActionsMessage message3 = new Data.OutputStartUserActionsMessage(this);
            messages.Add(message3);

            Data.OutputStartScreenReceiverMessage message4 = new Data.OutputStartScreenReceiverMessage(this);
            messages.Add(message4);

            Data.OutputStartHealthCheckSenderMessage message6 = new Data.OutputStartHealthCheckSenderMessage(this);
            messages.Add(message6);

            Data.OutputStartHealthCheckReceiverNotificationsMessage message5 = new Data.OutputStartHealthCheckReceiverNotificationsMessage(this);
            messages.Add(message5);

            Data.InputHealthCheckReceiverNotificationMessage message7 = new Data.InputHealthCheckReceiverNotificationMessage(this);
            messages.Add(message7);

            Data.InputHealthCheckSenderMessage message9 = new Data.InputHealthCheckSenderMessage(this);
            messages.Add(message9);

            Data.InputTickerMessage message8 = new Data.InputTickerMessage(this);
            messages.Add(message8);

            Data.OutputInputActionToBufferMessage message10 = new Data.OutputInputActionToBufferMessage(this);
            messages.Add(message10);
        }

        /// <summary>
        /// Инициализация компонента
        /// </summary>
        public override void Init()
        {
            // Restarts the start-up sequence only; the health-check fields, errorState and
            // sentAllCompleted keep their values.
            ComponentState = UIControllerStates.StartUserActions;
        }

        /// <summary>
        /// Выходное условие отправки StartUserActions
        /// </summary>
        public bool OutputStartUserActionsCondition()
        {
            return ComponentState == UIControllerStates.StartUserActions;
        }

        /// <summary>
        /// Выходное действие StartUserActions
        /// </summary>
        public void OutputStartUserActionsAction()
        {
            Log.Debug("Сообщение StartUserAction послано во ViewComponent.");
            ComponentState = UIControllerStates.WaitGraphicInitialized;
        }

        /// <summary>
        /// Входное условие чтения сообщения GraphicInitializedMessage
        /// </summary>
        public bool InputGraphicInitializedCondition()
        {
            return ComponentState == UIControllerStates.WaitGraphicInitialized;
        }

        /// <summary>
        /// Чтение GraphicInitializedMessage
        /// </summary>
        public void InputGraphicInitializedAction()
        {
            Log.Debug("Сообщение GraphicInitialized получено из ViewComponentBuffer.");
            ComponentState = UIControllerStates.StartScreenReceiver;
        }

        /// <summary>
        /// Выходное условие отправки сообщения StartScreenReceiverMessage
        /// </summary>
        public bool OutputStartScreenReceiverCondition()
        {
            return ComponentState == UIControllerStates.StartScreenReceiver;
        }

        /// <summary>
        /// Выходное действие StartScreenReceiverMessage
        /// </summary>
        public void OutputStartScreenReceiverAction()
        {
            Log.Debug("Сообщение StartScreenReceiverMessage отправлено в ScreenReceiverComponent.");
            ComponentState = UIControllerStates.StartHealthCheckReceiverNotifications;
        }

        /// <summary>
        /// Выходное условие отправки сообщения StartHealthCheckReceiverNotificationsMessage
        /// </summary>
        public bool OutputStartHealthCheckReceiverNotificationsCondition()
        {
            return ComponentState == UIControllerStates.StartHealthCheckReceiverNotifications;
        }

        /// <summary>
        /// Выходное действие StartHealthCheckReceiverNotificationsMessage
        /// </summary>
        public void OutputStartHealthCheckReceiverNotificationsAction()
        {
            Log.Debug("Сообщение StartHealthCheckReceiverNotificationsMessage отправлено в HealthCheckReceiver.");
            ComponentState = UIControllerStates.StartHealthCheckSenderNotifications;
        }

        /// <summary>
        /// Выходное условие отправки сообщения StartHealthCheckSenderMessage
        /// </summary>
        public bool OutputStartHealthCheckSenderCondition()
        {
            return ComponentState == UIControllerStates.StartHealthCheckSenderNotifications;
        }

        /// <summary>
        /// Выходное действие StartHealthCheckSenderMessage
        /// </summary>
        public void OutputStartHealthCheckSenderAction()
        {
            // The state moves to Wait, so the start message is sent once.
            Log.Debug("Сообщение StartHealthCheckSenderMessage отправлено в HealthCheckSender.");
            ComponentState = UIControllerStates.Wait;
        }

        /// <summary>
        /// Входное условие отправки healthcheck
        /// </summary>
        public bool InputHealthCheckSenderContidion()
        {
            // Always true, so sender notifications are taken in every state, even before start-up
            // ends.
            return true;
        }

        /// <summary>
        /// Обработка отправленного healthcheck
        /// </summary>
        public void InputHealthCheckSenderAction()
        {
            // The first call anchors the start of the waiting period at the current send time.
            if (!SentHealthCheckCommandTimeStart.HasValue)
            {
                SentHealthCheckCommandTimeStart = SentHealthCheckCommandTime;
            }
            else if (!String.IsNullOrEmpty(ReceivedHealthCheckData) && ReceivedHealthCheckTime >= SentHealthCheckCommandTimeStart)
            {
                // The anchor moves to the latest send only after a non-empty reply at or after the
                // anchor, so it marks the start of an unanswered stretch. With the anchor at 0 s
                // and unanswered sends at 1, 2 and 3 s, it stays at 0; after a reply at 3.5 s, the
                // send at 4 s moves it to 4.
                SentHealthCheckCommandTimeStart = SentHealthCheckCommandTime;
            }
        }

        /// <summary>
        /// Входное условие ответа healthcheck
        /// </summary>
        public bool InputHealthCheckReceiverContidion()
        {
            // Always true, like the sender and ticker conditions.
            return true;
        }

        private static bool IsAllCriticalCompleted(List<CashTerminalInitializationStageDto> stageList)
        {
            // True when every stage is Completed or CompletedWithWarnings; an empty list also
            // gives true.
            return stageList.All(a
                => a.Status == InitializationStageStatus.Completed
                   || (a.Status == InitializationStageStatus.CompletedWithWarnings));
        }

        private void ShowProgress(string data)
        {
            // Progress view carrying the serialized stage list; errorMsg is cleared so that only
            // one of the two is shown.
            WindowState = Data.WindowState.Progress;
            errorMsg = string.Empty;
            loadStateSerialized = data;
            ComponentState = UIControllerStates.UpdateView;
        }

        private void ShowErrorMessageInProgress(string data)
        {
            WindowState = Data.WindowState.Progress;
            // Same view with error text instead of stage data; an empty string clears an earlier
            // message.
            errorMsg = data;
            loadStateSerialized = string.Empty;
            ComponentState = UIControllerStates.UpdateView;
        }

        /// <summary>
        /// Обработка ответа healthcheck
        /// </summary>
        public void InputHealthCheckReceiverAction()
        {
            DateTime now = DateTime.Now;

            // Replies are ignored while a timeout is in effect, and InputTickerAction then owns
            // the display.
            if (!IsCheckHealthTimeout(now))
            {
                bool result = TryGetStatus(out string msg, out List<CashTerminalInitializationStageDto> list);
                // When TryGetStatus fails the list is empty, so inProgress is true and only the
                // third branch can run.
                var inProgress = IsAllCriticalCompleted(list);

                // Trace: while any stage is pending, each reply redraws progress. The first reply
                // with all stages done redraws once more and sets sentAllCompleted. The next
                // reply, still in Initialization, releases input with SendInputAction.
                if (result && !inProgress)
                {
                    ShowProgress(msg);
                    Log.Debug("ShowProgress");

                    //Последнее время блокируем окна
                    errorState = ErrorState.Initialization;
                    // Resets the one-last-time flag so that a later completion shows its final
                    // progress again.
                    sentAllCompleted = false;
                }
                else if (result && inProgress && !sentAllCompleted)
                {
                    ShowProgress(msg);
                    Log.Debug("ShowProgress last time");

                    //Последнее время блокируем окна
                    errorState = ErrorState.Initialization;
                    sentAllCompleted = true;
                }
                else if (errorState == ErrorState.Initialization)
                {
                    //Снимаем блокировку, если мы находились в состоянии идет инициализация
                    errorState = ErrorState.None;
                    // Reached only from Initialization, so input is released once per
                    // initialisation run.
                    ComponentState = UIControllerStates.SendInputAction;
                }
            }
        }

        private bool TryGetStatus(out string status, out List<CashTerminalInitializationStageDto> stageList)
        {
            status = string.Empty;
            stageList = new List<CashTerminalInitializationStageDto>();
            // Both strings must be non-blank; otherwise false is returned with an empty status and
            // an empty list.
            if (!string.IsNullOrWhiteSpace(ReceivedHealthCheckData) && !string.IsNullOrWhiteSpace(SentHealthCheckCommand))
            {
                // The reply is read as the sent command, one separator character, then the XML
                // stage list: for a 48-character command the XML starts at index 49. A reply
                // shorter than the command length plus one makes Substring throw.
                status = ReceivedHealthCheckData.Substring(SentHealthCheckCommand.Length + 1);

                stageList = XmlSerializerHelper.Deserialize<List<CashTerminalInitializationStageDto>>(status);

                // The scan over stages runs only when debug logging is on; any stage not exactly
                // Completed, CompletedWithWarnings included, triggers the log.
                if (Log.IsDebugEnabled)
                {
                    if (stageList.Any(a => a.Status != InitializationStageStatus.Completed))
                    {
                        Log.Debug("Received bad healthcheck data: {@HealthCheckData}", ReceivedHealthCheckData);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Входное условие тика таймера
        /// </summary>
        public bool InputTickerCondition()
        {
            // Always true, so every tick re-evaluates the timeout.
            return true;
        }

        private bool IsCheckHealthTimeout(DateTime current)
        {
            // Without a sent command there is nothing to wait for, so there is no timeout.
            if (!String.IsNullOrEmpty(SentHealthCheckCommand))
            {
                // Value needs SentHealthCheckCommandTimeStart to be set, which
                // InputHealthCheckSenderAction does on its first call; otherwise it throws
                // InvalidOperationException.
                var sendTimeOffset = current
                    .Subtract(SentHealthCheckCommandTimeStart.Value).TotalMilliseconds;
                // MinimalPluginNotAvailableTime is in seconds and is compared against
                // milliseconds: with 30, the anchor must be more than 30000 ms old.
                if (sendTimeOffset > 1000 * settings.Common.MinimalPluginNotAvailableTime)
                {
                    // A reply to the current command cancels the timeout only if it arrived after
                    // the anchor; a reply to any other command counts as no reply.
                    if (!String.IsNullOrEmpty(ReceivedHealthCheckData)
                        && ReceivedHealthCheckData.StartsWith(SentHealthCheckCommand))
                    {
                        // Таймаут есть, если ответ получен не позже начала ожидания.
                        return SentHealthCheckCommandTimeStart >= ReceivedHealthCheckTime;
                    }

                    // Таймаут есть.
                    return true;
                }
            }

            // Таймаута нету.
            return false;
        }

        /// <summary>
        /// Обработка тика таймера
        /// </summary>
        public void InputTickerAction()
        {
            DateTime now = DateTime.Now;
            if (IsCheckHealthTimeout(now))
            {
                // Whole seconds since the anchor, truncated by the int cast, so 125.9 s gives 125.
                int timeSpan = (int)now
                    .Subtract(SentHealthCheckCommandTimeStart.Value).TotalSeconds;
                // Below MaximalPluginNotAvailableTime the elapsed time is shown, for example 125
                // as 2 мин. 5 сек.; at or above it, the contact-support text is shown instead.
                string timeSpanString = timeSpan < settings.Common.MaximalPluginNotAvailableTime ?
                    SecondsToString(timeSpan) : CriticalMessages.ApplicationNotRespondingContactSupport;
                var msg = string.Format(CriticalMessages.ApplicationNotResponding, timeSpanString);

                ShowErrorMessageInProgress(msg);

                // Initialization is kept so that the completion path in
                // InputHealthCheckReceiverAction can still release input.
                if (errorState != ErrorState.Initialization)
                {
                    errorState = ErrorState.Timeout;
                }
            }
            else if (errorState == ErrorState.Timeout)
            {
                //Если состояние было израсходованное время ожидания, а сейчас мы получили ответ. Убираем сообщение таймаута.
                ShowErrorMessageInProgress(String.Empty);
                Log.Debug("Очищаем сообщение о таймауте.");
                errorState = ErrorState.None;
            }
        }

        private static string SecondsToString(int secondsCounter)
        {
            // Under a minute only seconds are shown, so 45 gives 45 сек.
            if (secondsCounter < 60)
            {
                return $"{secondsCounter} сек.";
            }

            // Integer division and remainder split the total, so 125 gives 2 and 5.
            int minutes = secondsCounter / 60;
            int seconds = secondsCounter % 60;

            return $"{minutes} мин. {seconds} сек.";
        }

        /// <summary>
        /// Входное условие отправки состояний
        /// </summary>
        public bool ViewUpdateCondition()
        {
            return ComponentState == UIControllerStates.UpdateView;
        }

        /// <summary>
        /// Отправка обновления вида
        /// </summary>
        public void ViewUpdateAction()
        {
            Log.Debug("Сообщение ViewUpdate отправлено во ViewComponent.");
            // Back in Wait, only the always-true inputs among this component's conditions can act.
            ComponentState = UIControllerStates.Wait;
        }

        /// <summary>
        /// Gate for the message that releases input after initialisation; only
        /// InputHealthCheckReceiverAction sets this state.
        /// </summary>
        public bool OutputInputActionCondition()
        {
            return ComponentState == UIControllerStates.SendInputAction;
        }

        public void OutputInputActionAction()
        {
            ComponentState = UIControllerStates.Wait;
        }
    }
}
