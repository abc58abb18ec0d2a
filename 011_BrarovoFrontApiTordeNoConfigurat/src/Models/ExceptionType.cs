namespace Brarovo.Front.Api.TordeNo.Configuration.Models
{
    /// <summary>
    /// Роль исключения
    /// </summary>
    public enum ExceptionType
    {
        /// <summary>
        /// Не удалось распарсить Value
        /// </summary>
        ParameterInvalid,

        /// <summary>
        /// Параметр не найден в файле конфигурации
        /// </summary>
        ParameterMissing,

        /// <summary>
        /// Секция не найден в файле конфигурации
        /// </summary>
        SectionMissing,

        /// <summary>
        /// Файл конфигурации не найден
        /// </summary>
        FileMissing,

        /// <summary>
        /// Файл конфигурации не корректен
        /// </summary>
        FileInvalid
    }
}
