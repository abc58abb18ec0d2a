namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// These identify the stages of plugin initialisation, whose progress is reported through
    /// InitializationStageStatus. The numeric values are explicit and start at zero, so an existing
    /// stage should not be renumbered if these values are stored or compared as integers. The
    /// declaration order does not by itself require the stages to run in that order.
    /// </summary>
    public enum InitializableStageId
    {
        /// <summary>
        /// Ожидание главного терминала
        /// </summary>
        WaitingForTheMainTerminal = 0,

        /// <summary>
        /// Wait for class DataFactoryManager - search terminal param
        /// </summary>
        WaitingCustomDataService = 1,

        /// <summary>
        /// Ожидание инициализации кассового менеджера
        /// </summary>
        WaitingCashRegister = 2,

        /// <summary>
        /// Ожидание инициализации кеша стоп-листов
        /// </summary>
        WaitForInitialStopListCache = 3,

        /// <summary>
        /// Ожидание инициализации кеша продуктов
        /// </summary>
        WaitForInitialProductCache = 4,

        /// <summary>
        /// Ожидание инициализации данных о конфигурации
        /// </summary>
        WaitForInitialConfigurationData = 5,

        /// <summary>
        /// Ожидание инициализации процессора команд
        /// </summary>
        WaitForInitialCommandProcessor = 6,

        /// <summary>
        /// Проверка конфигурации на соответствие
        /// </summary>
        WaitForConfigCheck = 7,

        /// <summary>
        /// Ожидание инициализации КДС баллансера
        /// </summary>
        WaitKdsBalancer = 8,
    }
}
