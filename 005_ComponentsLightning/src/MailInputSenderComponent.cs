using System;
using InterProcessCommunication;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

#pragma warning disable
namespace ComponentsLightning
{
    /// <summary>
    /// Компонент, отправляющий действия пользователя в почтовый ящик
    /// </summary>
    public class MailInputSenderComponent : Component, IDisposable
    {
        /// <summary>
        /// Состояния компонента
        /// </summary>
        private enum States
        {
            WaitForContent // Ждем контент
        }

        private MailBox mail;

        public string userAction;

        public string modalUserAction;

        public string receiptAction;

        public Guid actionGuid;

        /// <summary>
        /// Текущее состояние компонента
        /// </summary>
        private States ComponentState { get; set; }

        /// <summary>
        /// Состояние почтового ящика
        /// </summary>
        private bool isMailInit;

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
        public MailInputSenderComponent(MailBoxFactory mailBoxFactory, bool isAgentModeEnabled)
        {
            this.isAgentModeEnabled = isAgentModeEnabled;

            this.mailBoxFactory = mailBoxFactory ?? throw new ArgumentNullException(nameof(mailBoxFactory));

            Data.InputUserActionMessage message1 = new Data.InputUserActionMessage(this);
            messages.Add(message1);

            userAction = String.Empty;
            modalUserAction = String.Empty;
            receiptAction = String.Empty;
            actionGuid = Guid.Empty;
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
            ComponentState = States.WaitForContent;
        }

        /// <summary>
        /// Входное условие, проверяющее что пора читать сообщение
        /// </summary>
        public bool InputMailContentCondition()
        {
            // Always true after Init, so the input port is ready whenever this component is idle.
            return (ComponentState == States.WaitForContent);
        }
        
        /// <summary>
        /// Serializes the current user action fields into one message and overwrites the mailbox
        /// content with it.
        /// </summary>
        public void InputMailContentAction()
        {
            if (!isMailInit)
            {
                // Opened lazily on the first action and then reused.
                mail = mailBoxFactory.CreateInstance("CalvaraInput", 10000, isAgentModeEnabled);
                isMailInit = true;
            }
            
            string message = XmlSerializerHelper.Serialize(new CombinedInput
            {
                UserAction = userAction,
                ModalUserAction = modalUserAction,
                ReceiptAction = receiptAction,
                ActionGuid = actionGuid,
            });
            mail.Content = message;
        }
    }
}
