/*
 * Loads the set of stop-list restrictions from an XML file whose path comes from
 * ConfigurationHelper, and reads the file again on every call.
 */
namespace BusinessLogicComponent
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using NLog;
    using Brarovo.Front.Api.TordeNo.Common.Helpers;

    /// <summary>
    /// Поставщик ограничения на стоп-лист
    /// </summary>
    public class StopListRestrictionProvider
    {
        private readonly ILogger logger;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="StopListRestrictionProvider"/>.
        /// </summary>
        /// <param name="logger">Логгер.</param>
        public StopListRestrictionProvider(ILogger logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Получает ограничение на стоп-лист.
        /// </summary>
        /// <returns>Ограничение на стоп-лист.</returns>
        public HashSet<string> GetStopListRestriction()
        {
            var restrictions = new HashSet<string>();
            var filePath = ConfigurationHelper.GetStopListRestrictionFileFullPath();
            // A missing file is not treated as an error: it is logged as a warning and an empty
            // set is returned.
            if (!File.Exists(filePath))
            {
                this.logger.Warn("Stop list restrictions file not found at path: {FilePath}. Verify the file exists and the application has read permissions.", filePath);
                return restrictions;
            }

            try
            {
                // The whole file is read as text and deserialized; the resulting set is logged in
                // full and returned as is.
                var stopListRestrictions = XmlSerializerHelper.Deserialize<HashSet<string>>(File.ReadAllText(filePath));
                this.logger.Info("Stop list restrictions data: {@StopListRestrictions}", stopListRestrictions);
                return stopListRestrictions;
            }
            catch (Exception ex)
            {
                // Any read or parse failure is logged and yields an empty set, so callers get no
                // restrictions rather than an exception.
                this.logger.Error(ex);
                return restrictions;
            }
        }
    }
}
