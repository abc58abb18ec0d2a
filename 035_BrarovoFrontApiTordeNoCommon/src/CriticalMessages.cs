namespace Brarovo.Front.Api.TordeNo.Common
{
    /// <summary>
    /// Тексты критических ошибок, показываемые кассиру и пишущиеся в журнал. Тексты с {0}, {1}
    /// заполняются через string.Format.
    /// </summary>
    public static class CriticalMessages
    {
        /// <summary>
        /// These are const fields, so each text is compiled into the assemblies that use it. After
        /// changing a text, rebuild those assemblies or they keep showing the old one.
        /// </summary>
        public const string ValueCannotBeNullOrWhitespace = "Значение не может быть пустым или состоять из пробелов.";

        /// <summary>{0} - время без ответа.</summary>
        public const string ApplicationNotResponding = "Приложение не отвечает {0}.";
        /// <summary>
        /// Begins in lower case and takes no arguments, so it reads as the end of another sentence
        /// rather than a message of its own.
        /// </summary>
        public const string ApplicationNotRespondingContactSupport = "длительное время. Обратитесь в техническую поддержку";
        public const string CommandControllerNotInitialized = "Контроллер команд не инициализирован.";
        public const string FiscalRegistrarNotResponding = "Фискальный регистратор не отвечает.";
        public const string MainCashRegisterTimeout = "Истекло время ожидания главной кассы.";
        public const string LcmPluginTimeout = "Истекло время ожидания плагина менеджера конфигурации.";
        public const string UserDataStorageUnavailable = "Хранилище пользовательских данных недоступно.";
        public const string EmptyConfigurationData = "Получены пустые данные конфигурации.";
        public const string ConfigurationVerificationReadError = "Ошибка чтения данных проверки конфигурации.";

        public const string ConfigurationValidationUnknowError = "Неизвестная ошибка проверки конфигурации.";
        /// <summary>
        /// The "Several" texts name neither the parameters nor the file. The texts below that take
        /// {0} and {1} carry those details.
        /// </summary>
        public const string SeveralParametersInvalid = "Несколько параметров в файле конфигурации заданы неверно.";
        public const string SeveralParametersNotFound = "Несколько параметров не найдены в файле конфигурации.";
        public const string SeveralSectionsNotFound = "Несколько разделов не найдены в файле конфигурации.";
        public const string RootNotFound = "Корневой элемент не найден в файле конфигурации.";

        /// <summary>{0} - имя файла.</summary>
        public const string CouldNotFoundConfigurationFile = "Не найден файл конфигурации {0}.";
        /// <summary>{0} - имя файла.</summary>
        public const string InvalidConfigurationFile = "Файл конфигурации {0} повреждён или имеет неверный формат.";
        /// <summary>{0} - имя файла, {1} - найденное имя корневого элемента.</summary>
        public const string InvalidRootElementNameInFile = "В файле {0} неверное имя корневого элемента: {1}.";
        /// <summary>{0} - имя файла.</summary>
        public const string MissingInternalExceptionSection = "В файле {0} отсутствует раздел InternalException.";
        /// <summary>{0} - имя файла.</summary>
        public const string MissingExternalExceptionSection = "В файле {0} отсутствует раздел ExternalException.";
        /// <summary>{0} - имя параметра, {1} - имя файла.</summary>
        public const string MissingRequiredParameter = "Обязательный параметр {0} не найден в файле {1}.";
        /// <summary>{0} - имя параметра, {1} - имя файла.</summary>
        public const string MissingValueAttributeForParam = "Параметр {0} в файле {1} не имеет значения или задан неверно.";
    }
}
