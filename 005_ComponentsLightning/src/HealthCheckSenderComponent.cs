using System;
using System.Threading;
using InterProcessCommunication;

#pragma warning disable
namespace ComponentsLightning
{
    /// <summary>
    /// Компонент, генерирующий сообщения вида HealthCheck XXXXXX
    /// </summary>
    public class HealthCheckSenderComponent : Component, IDisposable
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
        public DateTime CommandTime;

        /// <summary>
        /// Текущее состояние компонента
        /// </summary>
        private States ComponentState { get; set; } = States.WaitForStart;

        /// <summary>
        /// Содержимое сообщения
        /// </summary>
        public string Command = string.Empty;

        /// <summary>
        /// Состояние почтового ящика
        /// </summary>
        private bool isMailInit;

        /// <summary>
        /// Режим агента
        /// </summary>
        private readonly bool isAgentEnabled;

        /// <summary>
        /// Фабрика для создания почтового ящика
        /// </summary>
        private readonly MailBoxFactory mailBoxFactory;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <exception cref="ArgumentNullException">mailBoxFactory равен null</exception>
        public HealthCheckSenderComponent(MailBoxFactory mailBoxFactory, bool isAgentEnabled)
        {
            this.isAgentEnabled = isAgentEnabled;

            this.mailBoxFactory = mailBoxFactory ?? throw new ArgumentNullException(nameof(mailBoxFactory));

            Data.InputStartHealthCheckSenderMessage message1 = new Data.InputStartHealthCheckSenderMessage(this);
            messages.Add(message1);

            Data.OutputHealthCheckSenderMessage message = new Data.OutputHealthCheckSenderMessage(this);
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
        public bool InputStartSendCondition()
        {
            return ComponentState == States.WaitForStart;
        }

        /// <summary>
        /// Отправка сообщения
        /// </summary>
        private void SendHealthCheck()
        {
            // The command is written only after OutputSenderAction has opened the mailbox.
            if (mail != null)
            {
                mail.Content = Command;
            }
        }

        /// <summary>
        /// Чтение состояний
        /// </summary>
        public void InputStartSendAction()
        {
            CommandTime = DateTime.Now;
            // Each command gets a fresh GUID so a reply can be matched to it by prefix, e.g.
            // "HealthCheck 3f2a…" followed by a space and the payload.
            Command = "HealthCheck " + Guid.NewGuid().ToString("D");
            ComponentState = States.SendNotification;
        }

        /// <summary>
        /// Выходное условие, состояние
        /// </summary>
        public bool OutputSenderCondition()
        {
            return ComponentState == States.SendNotification;
        }

        /// <summary>
        /// Выходное действие, вызов SendHealthCheck
        /// </summary>
        public void OutputSenderAction()
        {
            // The mailbox is opened once and reused across sends.
            if (!isMailInit)
            {
                mail = mailBoxFactory.CreateInstance("CalvaraHealthCommand", 100000, isAgentEnabled);
                isMailInit = true;
            }
            SendHealthCheck();
            // Throttles to roughly one health check per second; the component's ports stay blocked
            // meanwhile.
            Thread.Sleep(1000);
            // A new command is prepared after sending; its time and text become the payload of the
            // next exchange.
            CommandTime = DateTime.Now;
            Command = "HealthCheck " + Guid.NewGuid().ToString("D");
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
