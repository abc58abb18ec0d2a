using System;
using System.Collections.Generic;
using System.IO;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Configuration.Interfaces;
using Brarovo.Front.Api.TordeNo.Configuration.Models;

namespace Brarovo.Front.Api.TordeNo.Configuration.Validators
{
    /// <summary>
    /// Checks that a configuration file exists and can be loaded as XML, returning at most one
    /// finding. Both failures are typed FileMissing. The constructor flag makes them Critical or
    /// NonCritical and also picks the log level for load errors. The other two validators run this
    /// check first with the flag set.
    /// </summary>
    public class XmlFileWellFormedValidator : IConfigFileValidator
    {
        #region Поля

        private readonly ILogger logger;
        private readonly string filePath;
        private readonly bool isCriticalIfMissing;

        #endregion

        #region Конструктор

        public XmlFileWellFormedValidator(ILogger logger, string filePath, bool isCriticalIfMissing = false)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // Null is rejected but an empty string is not; File.Exists returns false for an empty
            // path, so it is reported as missing.
            this.filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
            this.isCriticalIfMissing = isCriticalIfMissing;
        }
        #endregion

        #region Методы

        /// <summary>
        /// Проверяет, существует ли файл и является ли он корректным XML.
        /// </summary>
        public List<ValidationResult> Validate()
        {
            var paramErrors = new List<ValidationResult>();

            // File.Exists also returns false when the path is invalid or cannot be accessed, so
            // those cases are reported as missing too.
            if (!File.Exists(filePath))
            {
                paramErrors.Add(new ValidationResult(ExceptionType.FileMissing,
                                                          isCriticalIfMissing ? ExceptionLevel.Critical : ExceptionLevel.NonCritical,
                                                          string.Format(CriticalMessages.CouldNotFoundConfigurationFile, Path.GetFileName(filePath)),
                                                          filePath));
            }
            else
            {
                try
                {
                    // The loaded document is discarded; the call only detects load failures.
                    XDocumentExtensions.LoadWithLogging(filePath, logger);
                }
                catch (Exception ex)
                {
                    string msg = "An error occurred while attempting to read the XML file.: '" + filePath + "'.";
                    if (isCriticalIfMissing)
                        logger.Error(ex, msg);
                    else
                        logger.Warn(ex, msg);

                    // Malformed XML is also typed FileMissing but uses the
                    // InvalidConfigurationFile text, so it is never grouped with other findings.
                    paramErrors.Add(new ValidationResult(ExceptionType.FileMissing,
                                                              isCriticalIfMissing ? ExceptionLevel.Critical : ExceptionLevel.NonCritical,
                                                              string.Format(CriticalMessages.InvalidConfigurationFile, Path.GetFileName(filePath)),
                                                              filePath));
                }
            }
            // An empty list means the file exists and loaded without an exception.
            return paramErrors;
        }
        #endregion
    }
}
