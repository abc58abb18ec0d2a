namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Статус этапа инициализации
    /// </summary>
    public enum InitializationStageStatus
    {
        /// <summary>
        /// Этап не запущен
        /// </summary>
        NotRunning,

        /// <summary>
        /// Этап запущен и можно отслеживать его выполнение
        /// </summary>
        InProgress,

        /// <summary>
        /// Этап успешно завершился
        /// </summary>
        Completed,

        /// <summary>
        /// Этап успешно выполнен, но были предупреждения
        /// </summary>
        CompletedWithWarnings,

        /// <summary>
        /// Этап завершился ошибкой
        /// </summary>
        Error,
    }
}
