/*
 * Runs the model side of the component protocol as a state machine. After a start-init message it
 * sends a single GetInitialData command, waits for its reply and publishes it as plugin data. It
 * then idles, waiting for notifications or for command batches from the business layer. A batch is
 * regrouped, split into single commands and sent one at a time, each reply arriving before the
 * next goes; photo commands are run directly against the photo service instead. The message
 * classes use the public fields (Function, OneCommand, CallResult, ActionGuid, Notification*) as
 * their data channel, and each Condition method gates its message on ComponentState, OneCommand
 * and the private flags.
 */
namespace ModelComponent
{
    using ComponentBase;
    using InterComponentContracts.Datas;
    using InterComponentContracts.Dto.Order;
    using InterComponentContracts.Dto;
    using NLog;
    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
    using Brarovo.Front.Api.TordeNo.Common.Perfromance;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using Brarovo.Front.Api.TordeNo.Common.Enums;
    using Brarovo.Front.Api.TordeNo.Common.Helpers;

    /// <summary>Компонент модель.</summary>
    public class ModelComponent : Component
    {
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>Возможные состояния <see cref="ModelComponent"/>.</summary>
        private enum States
        {
            /// <summary>
            /// Entry state set by InitComponent.
            /// </summary>
            WaitForStartInitModel   = 0,
            /// <summary>
            /// Reached when the GetInitialData reply has arrived; plugin data is sent from here,
            /// then the state moves to WaitForNotificationOrCall.
            /// </summary>
            SendInitModel           = 1,
            /// <summary>
            /// Idle state; command batches are accepted only here, and a received notification is
            /// handed to the controller only here.
            /// </summary>
            WaitForNotificationOrCall = 2,
            /// <summary>
            /// Entered after a call result is sent from SendCallResultAndNotify; new batches are
            /// still accepted here.
            /// </summary>
            SendNotificationToController = 3,
            /// <summary>
            /// A batch started in WaitForNotificationOrCall has finished; once its result is sent,
            /// the state returns to WaitForNotificationOrCall.
            /// </summary>
            SendCallResult          = 4,
            /// <summary>
            /// A batch started in any state other than WaitForNotificationOrCall has finished; once
            /// its result is sent, the state becomes SendNotificationToController.
            /// </summary>
            SendCallResultAndNotify = 5,
        }

        /// <summary>Состояние <see cref="ModelComponent"/>.</summary>
        private States componentState;

        /// <summary>Свойство <see cref="componentState"/>.</summary>
        private States ComponentState
        {
            get { return componentState; }
            set
            {
                // Every transition goes through this setter, so the trace log shows the full state
                // sequence.
                Log.Trace("New component state: {@ComponentState}", value);
                componentState = value;
            }
        }

        /// <summary>Настройки плагина.</summary>
        private readonly Settings settings;

        /// <summary>Обертка для ведения логов производительности.</summary>
        private readonly PerformanceActionLoggerWrapper perfActLog;

        /// <summary>Клиент для вызова методов Photo API.</summary>
        private readonly PhotoServiceApiClient photoServiceApiClient;

        /// <summary>Тип пришедшего уведомления.</summary>
        public string NotificationType { get; set; } = string.Empty;
        /// <summary>Содержимое пришедшего уведомления.</summary>
        public string NotificationContent { get; set; } = string.Empty;
        /// <summary>Заказ в уведомлении для отработки контроллером.</summary>
        public OrderDto NotificationOrderData { get; set; }

        /// <summary>Функция полученная от БЛ.</summary>
        public string Function = string.Empty;
        /// <summary>Массив одиночных команд.</summary>
        private string[] commands;
        /// <summary>Содержится ли в массиве команд команда отмены доставки.</summary>
        private bool isDeleteLastOrderExist;
        /// <summary>Была ли успешной команда.</summary>
        private bool isSuccess;
        /// <summary>Идентификатор команды.</summary>
        private int commandId;
        /// <summary>Значения для StopEditSession.</summary>
        private string stopEditSessionValue;

        /// <summary>Одиночная команда.</summary>
        public string OneCommand;

        /// <summary>Отправлена ли команда.</summary>
        private bool commandSent;
        /// <summary>Надо ли отправить команду инициализации модели.</summary>
        private bool initCommand;
        /// <summary>Передано ли уведомление контроллеру и не отправлено ли ещё об этом подтверждение.</summary>
        private bool notificationProcessed;
        /// <summary>Получено ли уведомление, ещё не переданное контроллеру.</summary>
        private bool notificationReceived;

        /// <summary>Идентификатор действия для логов производительности.</summary>
        public Guid ActionGuid = Guid.Empty;
        /// <summary>Результат выполнения команд.</summary>
        public string CallResult = string.Empty;

        /// <summary>Создаёт экземпляр <see cref="ModelComponent"/>.</summary>
        public ModelComponent(Settings settings, PerformanceActionLoggerWrapper perfActLog)
        {
            this.settings = settings;
            this.perfActLog = perfActLog;
            // Each message object is bound to this component; its Read or Write copies the public
            // fields, and its condition calls the matching method below.
            Messages.Add(new Messages.OutputPluginDataMessage(this));
            Messages.Add(new Messages.InputNotificationMessage(this));
            Messages.Add(new Messages.OutputControllerNotificationMessage(this));
            Messages.Add(new Messages.InputCallModelMessage(this));
            Messages.Add(new Messages.OutputCallResultMessage(this));
            Messages.Add(new Messages.InputStartInitModelMessage(this));
            Messages.Add(new Messages.OutputMailCommandMessage(this));
            Messages.Add(new Messages.InputMailResultContentMessage(this));
            Messages.Add(new Messages.OutputNotificationProcessedMessage(this));
            // new Uri throws if the configured PhotoService URL is null or not an absolute URI, so
            // construction fails before any message is handled.
            photoServiceApiClient = new PhotoServiceApiClient(new Uri(this.settings.Common.PhotoServiceUrl));
            
            // No command is in flight and the batch is empty, so the command-send condition stays
            // false until a start-init or batch message sets OneCommand.
            commandSent = false;
            OneCommand = string.Empty;
            initCommand = false;
            commands = Array.Empty<string>();
            stopEditSessionValue = string.Empty ;
        }

        /// <summary>Инициализация компонента.</summary>
        public override void InitComponent()
        {
            // Only the start-init message is accepted here; batches and notification forwarding
            // wait for the idle state.
            ComponentState = States.WaitForStartInitModel;
        }

        /// <summary>Проверка условия получения сообщения начала инициализации модели.</summary>
        /// <returns>Выполнено ли условие.</returns>
        public bool InputStartInitModelCondition()
        {
            // Lists all six states, so a start-init message is accepted at any time; its action
            // overwrites OneCommand whatever it held.
            return ComponentState == States.WaitForStartInitModel || ComponentState == States.SendInitModel ||
                ComponentState == States.WaitForNotificationOrCall || ComponentState == States.SendNotificationToController ||
                ComponentState == States.SendCallResult || ComponentState == States.SendCallResultAndNotify;
        }

        /// <summary>Действия после получения сообщения начала инициализации модели.</summary>
        public void InputStartInitModelAction()
        {
            Log.Debug("ModelComponent:InputStartInitModel message got");
            // The next command sent is GetInitialData; initCommand makes InputResultContentAction
            // treat its reply as initial data rather than as part of a batch.
            OneCommand = "GetInitialData ";
            initCommand = true;
        }

        /// <summary>Проверка условия отправки сообщения с данными о результатах выполнения команд.</summary>
        /// <returns>Выполнено ли условие.</returns>
        public bool OutputPluginDataCondition()
        {
            // The init reply has cleared OneCommand and set SendInitModel; the message then
            // carries CallResult, which still holds that reply, together with ActionGuid.
            return ComponentState == States.SendInitModel && string.IsNullOrEmpty(OneCommand);
        }

        /// <summary>Сжимает данные и сохраняет в лог.</summary>
        /// <param name="data">Данные.</param>
        private void CompressDataForLog(string data)
        {
            try
            {
                // The round-trip "O" format has the fixed layout yyyy-MM-ddTHH:mm:ss.fffffff
                // followed by the offset, so fixed substring positions can be used.
                string dt = DateTime.Now.ToString("O");
                // Takes year, month, day, hour, minute, second and the first five fraction digits,
                // giving a name of 19 digits plus ".xml".
                string name = dt.Substring(0, 4) +
                    dt.Substring(5, 2) +
                    dt.Substring(8, 2) +
                    dt.Substring(11, 2) +
                    dt.Substring(14, 2) +
                    dt.Substring(17, 2) +
                    dt.Substring(20, 5) +
                    ".xml";

                using (MemoryStream stream = new MemoryStream())
                {
                    // leaveOpen is true, so disposing the archive writes the zip directory into
                    // the stream while keeping the stream readable for ToArray below.
                    using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                    {
                        // The zip holds a single entry containing the text and a trailing newline.
                        using (Stream fileStreamInZip = archive.CreateEntry(name).Open())
                        {
                            using (StreamWriter writer = new StreamWriter(fileStreamInZip))
                            {
                                writer.WriteLine(data);
                            }
                        }
                    }

                    // Logs the complete zip as Base64 text; a reader must decode it and unzip it
                    // to see the data.
                    Log.Debug("Compresed data: {@CompresedData}", Convert.ToBase64String(stream.ToArray()));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a logging failure never interrupts the
                // message flow.
                Log.Error(ex, "Не удалось сжать данные и сохранить в лог.");
            }
        }

        /// <summary>Действия после отправки сообщения с данными о результатах выполнения команд.</summary>
        public void OutputPluginDataAction()
        {
            Log.Debug("ModelComponent:OutputPluginDataMessage message sent");

            Log.Trace("GetInitialData compressed.");
            // CallResult here is the GetInitialData reply, which can be large, so it is logged
            // compressed.
            CompressDataForLog(CallResult);

            // Initialisation is complete; batches and notification forwarding are now allowed.
            ComponentState = States.WaitForNotificationOrCall;
        }

        /// <summary>Проверка условия получения сообщения с уведомлением.</summary>
        /// <returns>Выполнено ли условие.</returns>
        public bool InputNotificationContidion()
        {
            // Taken in any state, one at a time, also while a command is in flight: it waits in the model for its
            // turn (OutputControllerNotificationCondition), so the mediator that hands it on can take the command's result.
            return !notificationReceived;
        }

        /// <summary>Действия после получения сообщения с уведомлением.</summary>
        public void InputNotificationAction()
        {
            Log.Trace("ModelComponent:InputNotificationMessage message with notification type '" + NotificationType + "' got");

            // Holds the notification fields until they are forwarded, and blocks further incoming
            // notifications until then.
            notificationReceived = true;
        }

        /// <summary>Проверка условия отправки сообщения с уведомлением.</summary>
        /// <returns>Выполнено ли условие.</returns>
        public bool OutputControllerNotificationCondition()
        {
            // A notification that arrives during a batch waits here until the call result is sent
            // and the state is back to WaitForNotificationOrCall with no pending command.
            return notificationReceived && ComponentState == States.WaitForNotificationOrCall && string.IsNullOrEmpty(OneCommand);
        }

        /// <summary>Действия после отправки сообщения с уведомлением.</summary>
        public void OutputControllerNotificationAction()
        {
            Log.Trace("ModelComponent:OutputControllerNotificationMessage message with notification type '" + NotificationType + "' sent");
            // Clearing the received flag lets the next notification in; the processed flag
            // triggers the confirmation message.
            notificationReceived = false;
            notificationProcessed = true;
        }

        /// <summary>Проверка условия отправки подтверждения обработки уведомления.</summary>
        /// <returns>Выполнено ли условие.</returns>
        public bool OutputNotificationProcessedCondition()
        {
            // Set when a notification is forwarded to the controller, and cleared only once the
            // confirmation has been sent.
            return notificationProcessed;
        }

        /// <summary>Действия после отправки подтверждения обработки уведомления.</summary>
        public void OutputNotificationProcessedAction()
        {
            notificationProcessed = false;
        }

        /// <summary>Проверка условия получения команд.</summary>
        /// <returns>Выполнено ли условие.</returns>
        public bool InputCallModelCondition()
        {
            // A batch may also arrive before a pending notification is forwarded; the notification
            // then waits until the batch's result is sent, so it is not lost.
            return (ComponentState == States.WaitForNotificationOrCall || ComponentState == States.SendNotificationToController) && string.IsNullOrEmpty(OneCommand);
        }

        /// <summary>Делает соеднение всех команд, отмена доставки через транзакцию.</summary>
        /// <param name="command">Команда.</param>
        private string JoinSessions(string command)
        {
            // Lines are separated by '\n'; input built by InputCallModelAction ends with "\n", so
            // the last element is empty.
            var resultCommands = command.Split('\n');
            List<string> newCommands = new List<string>();
            int stopEditSessionIndex = -1;
            string deleteQR = string.Empty;
            string stopEditSessionCommand = string.Empty;
            // Records the last StopEditSession line, because the loop does not stop at the first
            // one.
            for (int i = 0; i < resultCommands.Length; i++)
            {
                if (resultCommands[i].StartsWith("StopEditSession "))
                {
                    stopEditSessionCommand = resultCommands[i];
                    stopEditSessionIndex = i;
                }
            }
            // Everything gathered into newCommands is later joined with tabs into one line headed
            // by JoinSessions.
            newCommands.Add("JoinSessions ");
            int j;
            // Copies the non-empty lines before the first CreateEditSession; a line containing
            // "DeleteQR " is taken out, and the last such line is kept in deleteQR.
            for (j = 0; j < resultCommands.Length && !resultCommands[j].StartsWith("CreateEditSession "); j++)
            {
                if (!string.IsNullOrEmpty(resultCommands[j]))
                {
                    if (resultCommands[j].IndexOf("DeleteQR ") == -1)
                        newCommands.Add(resultCommands[j]);
                    else
                    {
                        deleteQR = resultCommands[j];
                    }
                }
            }
            // When there is no CreateEditSession, j equals the line count here, so every line
            // except DeleteQR ends up in the joined line and nothing is left over.
            if (j < resultCommands.Length && resultCommands[j].StartsWith("CreateEditSession "))
            {
                newCommands.Add(resultCommands[j]);
                // Copies the lines from CreateEditSession up to the last StopEditSession, dropping
                // repeated CreateEditSession lines and all StopEditSession lines.
                for (; j < resultCommands.Length && j <= stopEditSessionIndex; j++)
                {
                    if (!string.IsNullOrEmpty(resultCommands[j]) && !resultCommands[j].StartsWith("CreateEditSession ")
                    && !resultCommands[j].StartsWith("StopEditSession"))
                    {
                        newCommands.Add(resultCommands[j]);
                    }
                }
                // The last StopEditSession closes the joined session; this is an empty entry if
                // none was found.
                newCommands.Add(stopEditSessionCommand);
                // After the session, lines keep being joined until one contains AddPromoProducts,
                // DeleteQR, DeleteLastOrder or CancelNewDelivery; that line and all lines after it
                // stay separate.
                for (j = stopEditSessionIndex == -1 ? j + 1 : stopEditSessionIndex+1; j < resultCommands.Length && (resultCommands[j].IndexOf("AddPromoProducts ") == -1 && resultCommands[j].IndexOf("DeleteQR ") == -1
                 && resultCommands[j].IndexOf("DeleteLastOrder ") == -1 && resultCommands[j].IndexOf("CancelNewDelivery ") == -1); j++)
                {
                    if (!string.IsNullOrEmpty(resultCommands[j]))
                    {
                        newCommands.Add(resultCommands[j]);
                    }
                }
            }
            // Example: lines "A", "CreateEditSession s", "B", "StopEditSession t", "C",
            // "AddPromoProducts p" give "JoinSessions \tA\tCreateEditSession s\tB\tStopEditSession
            // t\tC\n" followed by "AddPromoProducts p\n".
            string str = string.Join("\t", newCommands) + "\n";
            for (; j < resultCommands.Length; j++)
            {
                if (!string.IsNullOrEmpty(resultCommands[j]))
                {
                    str += resultCommands[j] + "\n";
                }
            }
            // A DeleteQR taken out before the session is moved to the front as its own line; if
            // nothing else was joined, it is the whole result.
            if (!string.IsNullOrEmpty(deleteQR))
            {
                if (str != "JoinSessions \n")
                    str = deleteQR + "\n" + str;
                else
                    str = deleteQR + "\n";
            }
            return str;
        }

        /// <summary>Проверяет является ли команда функцией из PhotoService.</summary>
        /// <returns>Состоит ли команда из функцие из PhotoService.</returns>
        private bool IsPhotoCommand(string str) =>
            str.StartsWith(PhotoServiceConstants.TakePhotoCommandName) ||
            str.StartsWith(PhotoServiceConstants.GetPhotoCommandName) ||
            str.StartsWith(PhotoServiceConstants.DeletePhotoCommandName);

        /// <summary>Выполнение функции из PhotoService.</summary>
        /// <returns>Результат выполнения функции из PhotoService.</returns>
        private string ProcessPhoto(string str)
        {
            string callRes = string.Empty;
            // Expects "Name orderGuid"; only the second word is passed to the photo service.
            string[] parts = str.Split(' ');
            string funName = parts[0];
            string orderGuid = parts[1];
            try
            {
                // If the first word matches none of the three names, callRes stays empty.
                switch (funName)
                {
                    case PhotoServiceConstants.TakePhotoCommandName:
                        // Blocks on the async call; any HTTP or timeout exception is turned into
                        // a PhotoserviceUnavailable error result below.
                        callRes = XmlSerializerHelper.Serialize(photoServiceApiClient.TakePhotoAsync(orderGuid, settings.Common.CameraName).GetAwaiter().GetResult());
                        break;
                    case PhotoServiceConstants.GetPhotoCommandName:
                        callRes = XmlSerializerHelper.Serialize(photoServiceApiClient.GetPhotoAsync(orderGuid).GetAwaiter().GetResult());
                        break;
                    case PhotoServiceConstants.DeletePhotoCommandName:
                        callRes = XmlSerializerHelper.Serialize(photoServiceApiClient.DeletePhotoAsync(orderGuid).GetAwaiter().GetResult());
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // Failures are returned as a serialized error result named after the function, so
                // the batch loop processes them like any other reply.
                CommandResult cr = new CommandResult(funName);
                cr.Error("Непредвиденная ошибка.");
                cr.ErrorCode = CommandResultErrorCodes.PhotoserviceUnavailable;
                callRes = XmlSerializerHelper.Serialize(cr);
            }
            return callRes;
        }

        /// <summary>Обработка результата команды.</summary>
        private void ProcessCallResult()
        {
            // CallResult must hold a serialized CommandResult; isSuccess decides in
            // ProcessCommands whether the batch goes on.
            var cr = XmlSerializerHelper.Deserialize<CommandResult>(CallResult);
            isSuccess = cr.CommandResultType != CommandResultTypes.Error;
            // The StopEditSession value is remembered for the rest of the batch.
            if (cr.CommandName == "StopEditSession")
                stopEditSessionValue = cr.Value;
            else if (!string.IsNullOrEmpty(stopEditSessionValue))
            {
                // Once a session has been stopped, later AddPromoProducts and DeleteLastOrder
                // results carry that value, so the result sent back contains it.
                if (cr.CommandName == "AddPromoProducts" || cr.CommandName == "DeleteLastOrder")
                {
                    cr.Value = stopEditSessionValue;
                    CallResult = XmlSerializerHelper.Serialize(cr);
                }
            }
            // Advances to the next command only once a reply has been handled, whether it came
            // from the bus or from ProcessPhoto.
            commandId++;
        }

        /// <summary>Обработка команд.</summary>
        private void ProcessCommands()
        {
            OneCommand = string.Empty;
            // Stops at the first bus command, at the end of the batch, or after a failed reply,
            // unless the batch contains a cancel command, in which case it continues past
            // failures.
            while (string.IsNullOrEmpty(OneCommand) && commandId < commands.Length && (isSuccess || isDeleteLastOrderExist))
            {
                string str = commands[commandId];
                if(!string.IsNullOrEmpty(str))
                {
                    if (IsPhotoCommand(str))
                    {
                        // Photo commands run at once, without a bus round trip, and the loop
                        // continues with the next line.
                        CallResult = ProcessPhoto(str);
                        ProcessCallResult();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(str))
                        {
                            // commandId is not advanced here; InputResultContentAction advances it
                            // through ProcessCallResult when the reply comes.
                            OneCommand = str;
                        }
                    }
                }
                else
                {
                    // Empty lines, such as the one after the final '\n', are skipped.
                    commandId++;
                }
            }
            // No pending command means the batch is done or stopped; CallResult holds the last
            // executed command's reply, which is what the result message carries.
            if (string.IsNullOrEmpty(OneCommand))
            {
                if(ComponentState == States.WaitForNotificationOrCall)
                {
                    ComponentState = States.SendCallResult;
                }
                else
                {
                    // Example: commands "X", "TakePhoto g", "" with X succeeding: X is sent, its
                    // reply sets commandId to 1, the photo runs inline (2), the empty line gives
                    // 3, then the result state is entered.
                    ComponentState = States.SendCallResultAndNotify;
                }
            }
        }
        /// <summary>Действия после получения сообщения.</summary>
        public void InputCallModelAction()
        {
            Log.Debug("Received commands from BL {@Commands}", Function);

            perfActLog.LogActionGuid(ActionGuid, "ModelComponent.InputCallModelAction", nameof(InputCallModelAction));
            // Function is reused below as the buffer for each group, so the received text is
            // copied first.
            var function = Function;
            string str = string.Empty;
            var funcs = function.Split('\n');
            int j;
            j = 0;
            // Splits the input into groups of non-empty lines separated by blank lines, joins the
            // sessions of each group, and concatenates the groups without blank lines between
            // them.
            while (j < funcs.Length)
            {
                Function = string.Empty;
                for (; j < funcs.Length && !string.IsNullOrEmpty(funcs[j]); j++)
                {
                    Function += funcs[j] + "\n";
                }
                // A group that starts with a photo command is kept as it is, because only its
                // first line is checked.
                if (!string.IsNullOrEmpty(Function) && !IsPhotoCommand(Function))
                    str += JoinSessions(Function);
                else
                    str += Function;
                // Skips the blank separator line so the next group begins.
                if (j < funcs.Length)
                    j++;
            }
            Function = str;
            // Example: "A\nB\n\nTakePhoto g\n" becomes "JoinSessions \tA\tB\nTakePhoto g\n",
            // giving commands "JoinSessions \tA\tB", "TakePhoto g" and "".
            commands = Function.Split('\n');
            // Проверка наличия в командах отмены
            isDeleteLastOrderExist = false;
            for (int i = 0; i < commands.Length; i++)
            {
                if (commands[i].IndexOf("DeleteLastOrder") != -1 || commands[i].IndexOf("CancelNewDelivery") != -1)
                    isDeleteLastOrderExist = true;
            }
            // Per-batch state is reset so that a previous batch's failure, position or session
            // value does not carry over.
            isSuccess = true;
            commandId = 0;
            stopEditSessionValue = string.Empty;
            // An empty batch sends no command and goes straight to a result state with whatever
            // CallResult already holds.
            ProcessCommands();
        }

        /// <summary>Проверка условия отправки команды.</summary>
        /// <returns>Выполнено ли условие.</returns>
        public bool OutputOneCommandCondition()
        {
            // Sends each pending command once; commandSent stays true until its reply arrives.
            return !string.IsNullOrEmpty(OneCommand) && !commandSent;
        }

        /// <summary>Действия после отправки команды.</summary>
        public void OutputOneCommandAction()
        {
            commandSent = true;
        }

        /// <summary>Проверка условия получения результата выполнения команды.</summary>
        /// <returns>Выполнено ли условие.</returns>
        public bool InputResultContentCondition()
        {
            // A reply is accepted only for a command that has actually been sent.
            return !string.IsNullOrEmpty(OneCommand) && commandSent;
        }

        /// <summary>Действия после получения результата выполнения команды.</summary>
        public void InputResultContentAction()
        {
            // Cleared first, so that a new OneCommand chosen below can be sent.
            commandSent = false;
            // The init reply is not processed as a batch result; CallResult keeps it for the
            // plugin data message.
            if (initCommand)
            {
                initCommand = false;
                OneCommand = string.Empty;
                ComponentState = States.SendInitModel;
            }
            else
            {
                ProcessCallResult();
                ProcessCommands();
            }
        }

        /// <summary>Проверка условия отправки сообщения с результатами выполнения команд.</summary>
        /// <returns>Выполнено ли условие.</returns>
        public bool OutputCallResultCondition()
        {
            // A result is sent only once no single command is pending.
            return (ComponentState == States.SendCallResult || ComponentState == States.SendCallResultAndNotify)
                    && string.IsNullOrEmpty(OneCommand);
        }

        /// <summary>Действия после отправки сообщения с результатами выполнения команд.</summary>
        public void OutputCallResultAction()
        {
            perfActLog.LogActionGuid(ActionGuid, "ModelComponent.OutputCallResultAction", nameof(OutputCallResultAction));

            Log.Trace("Received call result.");
            // Results longer than 10000 characters are logged as a Base64 zip; shorter ones are
            // logged as plain text.
            if (CallResult.Length > 10000)
                CompressDataForLog(CallResult);
            else
                Log.Debug("Call result {@CallResult}", CallResult);

            // Returns to the state that matches the one the batch started from, as chosen in
            // ProcessCommands.
            if (ComponentState == States.SendCallResult)
            {
                ComponentState = States.WaitForNotificationOrCall;
            }
            else
            {
                ComponentState = States.SendNotificationToController;
            }
        }
    }
}
