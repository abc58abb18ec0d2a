namespace Brarovo.Front.Api.TordeNo.Common.Configuration
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Класс для работы с конфигурацией плагина.
    /// </summary>
    public interface ICalvaraConfigurationProvider
    {
        /// <summary>
        /// Возвращает строго-типизированный экземпляр настроек для требуемой категории конфигурации.
        /// Сервис должен кэшировать результат.
        /// </summary>
        /// <typeparam name="T">Тип, которым должны быть представлены настройки.</typeparam>
        /// <param name="sectionName">Имя конфигурации.</param>
        /// <exception cref="CalvaraConfigurationException">В случае не найденной конфигурации.</exception>
        T GetSection<T>(string sectionName) where T : new();
        /// <summary>
        /// This variant requires T to be a class but not to have a parameterless constructor, so it
        /// can bind section types that GetSection cannot accept.
        /// </summary>
        T GetComplexSection<T>(string sectionName) where T : class;
        /// <summary>
        /// This returns the values stored under sectionName as a string array.
        /// </summary>
        string[] GetArray(string sectionName);
    }
}
