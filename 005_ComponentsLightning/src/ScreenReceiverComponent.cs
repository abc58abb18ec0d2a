using System;
using InterProcessCommunication;
using NLog;
using ILogger = NLog.ILogger;

#pragma warning disable
namespace ComponentsLightning
{
    /// <summary>
    /// Компонент, получающий сообщения из почтового ящика и помещающий содержимое в свое поле
    /// </summary>
    public class ScreenReceiverComponent : Component, IDisposable
    {
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();
        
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
            /// Получаем экран
            /// </summary>
            ReceiveScreen
        }

        private MailBox mail;

        /// <summary>
        /// Текущее состояние компонента
        /// </summary>
        private States ComponentState { get; set; } = States.WaitForStart;
        
        /// <summary>
        /// Полученное содержимое экрана
        /// </summary>
        public string ScreenContent { get; private set; } = string.Empty;

        /// <summary>
        /// Режим агента
        /// </summary>
        private readonly bool isAgentModeEnabled;

        /// <summary>
        /// Фабрика для создания почтового ящика
        /// </summary>
        private readonly MailBoxFactory mailBoxFactory;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <exception cref="ArgumentNullException">mailBoxFactory равен null</exception>
        public ScreenReceiverComponent(MailBoxFactory mailBoxFactory, bool isAgentModeEnabled)
        {
            this.isAgentModeEnabled = isAgentModeEnabled;
            
            this.mailBoxFactory = mailBoxFactory ?? throw new ArgumentNullException(nameof(mailBoxFactory));

            Data.InputStartScreenReceiverMessage message1 = new Data.InputStartScreenReceiverMessage(this);
            messages.Add(message1);

            Data.OutputScreenMessage message = new Data.OutputScreenMessage(this);
            messages.Add(message);
        }

        /// <summary>
        /// Освобождает ресурсы
        /// </summary>
        public void Dispose()
        {
            mail?.Dispose();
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
        public bool InputStartReceivingCondition()
        {
            return ComponentState == States.WaitForStart;
        }

        /// <summary>
        /// Чтение содержимого экрана
        /// </summary>
        private void GetNotification()
        {
            // Without a mailbox the state is unchanged, so the output port does not become ready.
            if (mail != null)
            {
                ScreenContent = mail.Content;
                ComponentState = States.ReceiveScreen;
            }
        }

        /// <summary>
        /// Чтение состояний
        /// </summary>
        public void InputStartReceivingAction()
        {
            Log.Info("InputStartReceivingAction message got.");
            
            // The large capacity is for full screen content; the mailbox is reopened on each start
            // message.
            mail = mailBoxFactory.CreateInstance("CalvaraScreen", 10000000, isAgentModeEnabled);
            GetNotification();
            
            Log.Trace("InputStartReceivingAction end.");
        }

        /// <summary>
        /// Выходное условие, состояние
        /// </summary>
        public bool OutputScreenCondition()
        {
            return ComponentState == States.ReceiveScreen;
        }

        /// <summary>
        /// Выходное действие, вызов GetNotification
        /// </summary>
        public void OutputScreenAction()
        {
            // Logs the size of the content read by the previous call, before it is refreshed.
            Log.Trace("Received screen length: {@ScreenContentSize}.", ScreenContent.Length);
            
            GetNotification();
        }
    }
}
