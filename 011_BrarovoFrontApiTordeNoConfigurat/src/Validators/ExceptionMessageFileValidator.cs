/*
 * Validates the exception messages XML file in stages: first a well-formedness check, then the
 * root element must be Settings, then each child section is dispatched by name. Under
 * InternalException each param name is matched against the public static string properties of
 * InternalMessage, and every property never seen becomes a missing-parameter result. Under
 * ExternalException each named param only needs a non-empty value. Every result this class creates
 * itself is marked NonCritical.
 */
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Configuration.Interfaces;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Brarovo.Front.Api.TordeNo.Configuration.Validators
{
	public class ExceptionMessageFileValidator : IConfigFileValidator
	{
		private readonly ILogger logger;
		private readonly string fileFullPath;
		/// <summary>
		/// The first gate in Validate. When it reports anything, its results are returned alone,
		/// because the later steps need a parsed document.
		/// </summary>
		private readonly IConfigFileValidator xmlValidator;

		public ExceptionMessageFileValidator(ILogger logger, string fileFullPath)
		{
			if (logger == null) throw new ArgumentNullException(nameof(logger));
			if (fileFullPath == null) throw new ArgumentNullException(nameof(fileFullPath));

			this.logger = logger;
			this.fileFullPath = fileFullPath;
			this.xmlValidator = new XmlFileWellFormedValidator(logger, fileFullPath, false);
		}

		public List<ValidationResult> Validate()
		{
			List<ValidationResult> results = xmlValidator.Validate();
			if (results.Any())
				return results;

			XDocument document = fileFullPath.LoadWithLogging(logger);
			XElement root = document.Root;

			if (root == null)
			{
				results.Add(new ValidationResult(ExceptionType.SectionMissing, ExceptionLevel.NonCritical, CriticalMessages.RootNotFound, fileFullPath));
				return results;
			}

			// Messages name this constant rather than the name in fileFullPath, so they always say
			// SettingsExceptionPOS.xml whatever the configured path is.
			const string settingsExceptionPosXmlFileName = "SettingsExceptionPOS.xml";
			if (root.Name.LocalName != "Settings")
			{
				string message = string.Format(CriticalMessages.InvalidRootElementNameInFile, settingsExceptionPosXmlFileName, root.Name.LocalName);
				logger.Error(message);
				results.Add(new ValidationResult(ExceptionType.SectionMissing, ExceptionLevel.NonCritical, message, fileFullPath));
				return results;
			}

			List<XElement> elements = root.Elements().ToList(); // Собственно корнивые секции
			results.AddRange(ValidateSections(elements));

			return results;
		}

		/// <summary>
		/// The flags only record presence. A section that appears twice is validated twice, and
		/// each absent section adds one missing-section result. Unknown sections are logged as
		/// warnings and add no result.
		/// </summary>
		private List<ValidationResult> ValidateSections(List<XElement> elements)
		{
			bool isSectionInternalExceptionFound = false;
			bool isSectionExternalExceptionFound = false;

			const string settingsExceptionPosXmlFileName = "SettingsExceptionPOS.xml";

			List<ValidationResult> results = new List<ValidationResult>();

			foreach (XElement element in elements)
			{
				switch (element.Name.LocalName)
				{
					case "InternalException":
						isSectionInternalExceptionFound = true;
						results.AddRange(ValidateInternalExceptions(element));
						break;
					case "ExternalException":
						isSectionExternalExceptionFound = true;
						results.AddRange(ValidateExternalExceptions(element));
						break;
					default:
						logger.Warn("File: {0} contain excess section {1}.", settingsExceptionPosXmlFileName, element.Name.LocalName);
						break;
				}
			}

			if (!isSectionInternalExceptionFound)
			{
				string message = string.Format(CriticalMessages.MissingInternalExceptionSection, settingsExceptionPosXmlFileName);
				logger.Error(message);
				results.Add(new ValidationResult(ExceptionType.SectionMissing, ExceptionLevel.NonCritical, message, fileFullPath));
			}
			if (!isSectionExternalExceptionFound)
			{
				string message = string.Format(CriticalMessages.MissingExternalExceptionSection, settingsExceptionPosXmlFileName);
				logger.Error(message);
				results.Add(new ValidationResult(ExceptionType.SectionMissing, ExceptionLevel.NonCritical, message, fileFullPath));
			}

			return results;
		}

		private IEnumerable<ValidationResult> ValidateExternalExceptions(XElement element)
		{
			const string settingsExceptionPosXmlFileName = "SettingsExceptionPOS.xml";

			List<ValidationResult> results = new List<ValidationResult>();

			foreach (XElement child in element.Elements())
			{
				// Children without a name attribute are skipped silently. A named param needs a
				// non-empty value, so name="X" with value="" yields one ParameterInvalid result.
				string attributeName = child.Attribute("name")?.Value;

				if (attributeName == null)
					continue;

				string value = child.Attribute("value")?.Value;

				bool valueIsNullOrEmpty = string.IsNullOrEmpty(value);
				if (valueIsNullOrEmpty)
				{
					string logMessage = string.Format(CriticalMessages.MissingValueAttributeForParam, attributeName, settingsExceptionPosXmlFileName);
					logger.Error(logMessage);
					results.Add(new ValidationResult(ExceptionType.ParameterInvalid, ExceptionLevel.NonCritical, logMessage, fileFullPath));
				}
			}

			return results;
		}

		private IEnumerable<ValidationResult> ValidateInternalExceptions(XElement element)
		{
			const string settingsExceptionPosXmlFileName = "SettingsExceptionPOS.xml";

			List<ValidationResult> results = new List<ValidationResult>();
			// Every InternalMessage property starts as false and is flipped to true when a
			// matching param is seen. At the end, the dictionary records which properties the file
			// covers.
			Dictionary<string, bool> internalMessagePropertyDictionary = GetAllInternalMessagePropertiesDictionary();

			foreach (var child in element.Elements())
			{
				string attributeName = child.Attribute("name")?.Value;
				if (attributeName == null || string.IsNullOrEmpty(attributeName))
				{
					logger.Info("File {@FileName} contains parameter with an empty or null or without attribute \"name\".", settingsExceptionPosXmlFileName);
					continue;
				}

				// Lookup uses the default string comparer, which is ordinal and case-sensitive. A
				// param whose name differs only in case is treated as unused, and its property is
				// still reported missing.
				if (!internalMessagePropertyDictionary.ContainsKey(attributeName))
				{
					logger.Info("File {@FileName} contains unused parameter with attribute name: {@AttributeName}.", settingsExceptionPosXmlFileName, attributeName);
					continue;
				}

				string value = child.Attribute("value")?.Value;
				bool valueIsNullOrEmpty = string.IsNullOrEmpty(value);
				if (valueIsNullOrEmpty)
				{
					string logMessage = string.Format(CriticalMessages.MissingValueAttributeForParam, attributeName, settingsExceptionPosXmlFileName);
					logger.Error(logMessage);
					results.Add(new ValidationResult(ExceptionType.ParameterInvalid, ExceptionLevel.NonCritical, logMessage, fileFullPath));
				}

				// A matched param is marked found even when its value is empty. It then yields an
				// invalid-value result but no missing-parameter result.
				internalMessagePropertyDictionary[attributeName] = true;
			}

			//Проверям, что все проперти есть в файле. Логгируем пропущенные проперти.
			bool notAllValuesFound = internalMessagePropertyDictionary.Values.Any(x => !x);
			if (notAllValuesFound)
			{
				// For example, with properties A, B and C and only A in the file, B and C each
				// produce one ParameterMissing result and a warning log entry.
				foreach (var key in internalMessagePropertyDictionary.Keys)
				{
					if (internalMessagePropertyDictionary[key])
						continue;

					string logMessage = string.Format(CriticalMessages.MissingRequiredParameter, key, settingsExceptionPosXmlFileName);
					logger.Warn(logMessage);
					results.Add(new ValidationResult(ExceptionType.ParameterMissing, ExceptionLevel.NonCritical, logMessage, fileFullPath));
				}
			}
			return results;
		}

		/// <summary>
		/// Reflection selects only public static string properties that have a getter. Instance
		/// properties, properties of other types and fields are never required in the file.
		/// </summary>
		private static Dictionary<string, bool> GetAllInternalMessagePropertiesDictionary()
		{
			return typeof(InternalMessage)
				.GetProperties(BindingFlags.Public | BindingFlags.Static)
				.Where(a => a.PropertyType == typeof(string) && a.GetMethod != null)
				.Select(b => b.Name)
				.ToDictionary(c => c, _ => false);
		}
	}
}
