using Brarovo.Front.Api.TordeNo.Common.Services;
using InterComponentContracts.Datas;
using NLog;
using Integration.Communication;
using ComponentBase;


namespace MailHealthCommandComponent
{
    /// <summary>
    /// Two-state automaton: the start signal waits for the first command, then the output signal
    /// publishes it and waits for the next one.
    /// </summary>
    public class MailHealthCommandComponent : Component
    {
        /// <summary>
        /// Возможные состояния автомата
        /// </summary>
        private enum States
        {
            /// <summary>
            /// Set by InitComponent; only this state enables the start signal.
            /// </summary>
            WaitForStart,
            /// <summary>
            /// Once entered, the component stays here, so every further command is received by the
            /// output signal.
            /// </summary>
            SendCommand,
        }

        private States ComponentState { get; set; }

        /// <summary>
        /// Для прерывания работы
        /// </summary>
        private readonly System.Threading.CancellationTokenSource cts =
            new System.Threading.CancellationTokenSource();

        /// <summary>
        /// Почтовый ящик для обмена файлами с LPOS
        /// </summary>
        private readonly IMailBox mailCommands;

        /// <summary>
        /// HealthCommand
        /// </summary>
        public string HealthCommand;

        /// <summary>
        /// The mailbox is created before the signals, so a signal can never run without it.
        /// </summary>
        public MailHealthCommandComponent(ILogger logger, bool isAgentEnabled)
        {
            // Create mailbox
            mailCommands = PluginMailBoxFactory.CreateInstance(
                logger, "CalvaraHealthCommand", 100000, isAgentEnabled, false);

            // Create messages

            // Входной сигнал для старта работы компонента
            InputMailHealthCommandStartMessage inputStartMailHealthCommandMessage =
                new InputMailHealthCommandStartMessage(this);
            // The start signal is registered before the output signal.
            Messages.Add(inputStartMailHealthCommandMessage);

            // Выходной сигнал 
            OutputMailHealthCommandMessage outputMailHealthCommandMessage =
                new OutputMailHealthCommandMessage(this);
            Messages.Add(outputMailHealthCommandMessage);
        }

        public override void InitComponent()
        {
            ComponentState = States.WaitForStart;
        }


        /// <summary>
        /// Входной сигнал для старта работы компонента
        /// </summary>
        /// <returns></returns>
        public bool InputStartMailHealthCommandCondtion()
        {
            return ComponentState == States.WaitForStart;
        }

        /// <summary>
        /// Получаем HealthCommand
        /// </summary>
        private void GetHealthCommand()
        {
            // Blocks the calling thread until content arrives; cancelling cts from Dispose ends
            // the wait.
            HealthCommand = mailCommands.WaitContent(cts.Token);
            // Set only after a command has been received, so the output signal never fires before
            // HealthCommand holds one.
            ComponentState = States.SendCommand;
        }

        /// <summary>
        /// Входной сигнал для старта работы компонента
        /// </summary>
        public void InputStartMailHealthCommandAction()
        {
            GetHealthCommand();
        }

        /// <summary>
        /// Условие выполнения выходного сигнала
        /// </summary>
        /// <returns></returns>
        public bool OutputMailHealthCommandCondition()
        {
            return ComponentState == States.SendCommand;
        }

        /// <summary>
        /// Действие выходного сигнала
        /// </summary>
        public void OutputMailHealthCommandAction()
        {
            // Receives the next command right after the current one has been written out, keeping
            // the component in the send state.
            GetHealthCommand();
        }

        /// <summary>
        /// Освободить управляемые и неуправляемые ресурсы
        /// </summary>
        /// <param name="disposing">
        /// True - освобождает управляемые и неуправляемые ресурсы;
        /// False - освобождает только неуправляемые ресурсы
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return here, so cancellation and mailbox disposal happen at most
            // once.
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Освобождаем управляемые ресурсы
                try
                {
                    // Cancel before disposing the source, so a thread blocked in WaitContent is
                    // released.
                    cts.Cancel();
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    try
                    {
                        cts.Dispose();
                    }
                    catch
                    {
                        // ignored
                    }
                }

                try
                {
                    // The mailbox is disposed after cancellation, so no waiting call still holds
                    // it.
                    mailCommands.Dispose();
                }
                catch
                {
                    // ignored
                }
            }

            base.Dispose(disposing);
        }
    }
}
