using System;
using InterProcessCommunication;

#pragma warning disable
namespace ComponentsLightning
{
    /// <summary>
    /// Компонент, получающий сообщения вида HealthCheck XXXXXX
    /// и возвращающий состояния готовности контекста, списка
    /// загружаемых данных и заставки загрузки кнопок
    /// </summary>
    public class HealthCheckReceiverComponent : Component, IDisposable
    {
        /// <summary>
        /// Состояния компонента
        /// </summary>
        private enum States
        {
            /// <summary>
            /// Ждем запуска компонента
            /// </summary>
            WaitForStart,

            /// <summary>
            /// Отправляем сообщение
            /// </summary>
            SendNotification
        }

        private MailBox mail;

        /// <summary>
        /// Время начала работы компонента
        /// </summary>
        public DateTime ContentTime;

        /// <summary>
        /// Текущее состояние компонента
        /// </summary>
        private States ComponentState { get; set; } = States.WaitForStart;

        /// <summary>
        /// Содержимое сообщения
        /// </summary>
        public string NotificationContent = string.Empty;

        /// <summary>
        /// Режим агента
        /// </summary>
        private readonly bool isAgentEnabled;

        /// <summary>
        /// Фабрика для создания почтовых ящиков
        /// </summary>
        private readonly MailBoxFactory mailBoxFactory;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <exception cref="ArgumentNullException">mailBoxFactory равен null</exception>
        public HealthCheckReceiverComponent(MailBoxFactory mailBoxFactory, bool isAgentEnabled)
        {
            this.isAgentEnabled = isAgentEnabled;

            this.mailBoxFactory = mailBoxFactory ?? throw new ArgumentNullException(nameof(mailBoxFactory));

            Data.InputStartHealthCheckReceiverNotificationsMessage message1 = new Data.InputStartHealthCheckReceiverNotificationsMessage(this);
            messages.Add(message1);

            Data.OutputHealthCheckReceiverNotificationMessage message = new Data.OutputHealthCheckReceiverNotificationMessage(this);
            messages.Add(message);
        }

        /// <summary>
        /// Инициализация источника сообщений
        /// </summary>
        public override void Init()
        {
            ComponentState = States.WaitForStart;
        }

        /// <summary>
        /// Входное условие, проверяющее что пора читать сообщение
        /// </summary>
        public bool InputStartNotificationsCondition()
        {
            return ComponentState == States.WaitForStart;
        }

        /// <summary>
        /// Чтение контекста
        /// </summary>
        private void GetNotification()
        {
            // Records the reply and when it was seen; the state remains SendNotification, so the
            // output port stays ready and keeps re-reading the mailbox.
            NotificationContent = mail.Content;
            ContentTime = DateTime.Now;
            ComponentState = States.SendNotification;
        }

        /// <summary>
        /// Чтение состояний
        /// </summary>
        public void InputStartNotificationsAction()
        {
            // The mailbox is opened on every start message and its current content is read at
            // once.
            mail = mailBoxFactory.CreateInstance("CalvaraHealthResult", 100000, isAgentEnabled);
            GetNotification();
        }

        /// <summary>
        /// Выходное условие, состояние
        /// </summary>
        public bool OutputNotificationCondition()
        {
            return ComponentState == States.SendNotification;
        }

        /// <summary>
        /// Выходное действие, вызов GetNotification
        /// </summary>
        public void OutputNotificationAction()
        {
            // Each output exchange re-reads the mailbox, so the reply is sampled once per
            // exchange.
            GetNotification();
        }

        /// <summary>
        /// Освобождает ресурсы
        /// </summary>
        public void Dispose()
        {
            mail?.Dispose();
        }
    }
}
