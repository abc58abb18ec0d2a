/*
 * Checks a system screens XML file. It first runs the well-formed check and returns its findings
 * if there are any. Otherwise the root element must have a direct child named after each
 * ScreenSystemId enum member. Two or more missing tags collapse into one general message, and
 * exactly one missing tag is named in its message. Every finding from this class is FileInvalid
 * and Critical.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using Brarovo.Front.Api.TordeNo.Configuration.Interfaces;
using Brarovo.Front.Api.TordeNo.Configuration.Models;

namespace Brarovo.Front.Api.TordeNo.Configuration.Validators
{
    /// <summary>
    /// Содержит в себе проверки для SystemScreensValues файла, например наличие всех тэгов и т.д.
    /// </summary>
    public class SystemScreensFileValidator : IConfigFileValidator
    {
        #region Поля

        private readonly ILogger _logger;
        private readonly List<string> _requiredTags;
        private readonly string _filePath;
        private readonly IConfigFileValidator _xmlWellFormedValidator;

        #endregion

        #region Конструктор

        public SystemScreensFileValidator(ILogger logger, string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(filePath));
            }
            _filePath = filePath;
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // The required names are read once per instance from the enum member names and
            // compared case-sensitively.
            _requiredTags = Enum.GetNames(typeof(ScreenSystemId)).ToList();
            // The flag is true, so a missing or unreadable file is Critical.
            _xmlWellFormedValidator = new XmlFileWellFormedValidator(logger, filePath, true);
        }

        #endregion

        #region Методы

        public List<ValidationResult> Validate()
        {
            List<ValidationResult> valRes = _xmlWellFormedValidator.Validate();

            if (valRes.Any())
                return valRes;

            // The file is loaded a second time, now to inspect its structure.
            XElement xmlRoot = XDocumentExtensions.LoadWithLogging(_filePath, _logger).Root;

            if (xmlRoot == null)
            {
                string errMsg = "Параметр Корневой элемент не найден в файле конфигурации";
                LogAndAddResult(errMsg, _logger, _filePath, valRes);
                return valRes;
            }

            // Only direct children of the root count. Their local names ignore namespaces, and
            // repeated tags collapse into one entry.
            HashSet<string> xmlTags = new HashSet<string>(xmlRoot.Elements().Select(e => e.Name.LocalName));
            List<string> missingTags = _requiredTags.Where(tag => !xmlTags.Contains(tag)).ToList();

            /// Если отсутствует более 1 тэга, не исключено, что файл был указан неверно
            if (missingTags.Count > 1)
            {
                // For example, if two required tags are absent, a single SeveralParametersInvalid
                // line is added and neither tag is named.
                string errMsg = CriticalMessages.SeveralParametersInvalid;
                LogAndAddResult(errMsg, _logger, _filePath, valRes);
            }
            else if (missingTags.Count == 1)
            {
                string errMsg = $"Параметр {missingTags[0]} не найден в файле конфигурации";
                LogAndAddResult(errMsg, _logger, _filePath, valRes);
            }
            // With no missing tags the list is empty.
            return valRes;
        }

        private void LogAndAddResult(string msg, ILogger logger, string filePath, List<ValidationResult> valRes)
        {
            // The log line carries the full path, while the result message shows only the file
            // name.
            string loggerMsg = $"{msg} {filePath}.";
            logger.Warn(loggerMsg);

            string valResMsg = $"{msg} {Path.GetFileName(filePath)}.";
            valRes.Add(new ValidationResult(ExceptionType.FileInvalid, ExceptionLevel.Critical, valResMsg, filePath));
        }
        #endregion
    }

}
