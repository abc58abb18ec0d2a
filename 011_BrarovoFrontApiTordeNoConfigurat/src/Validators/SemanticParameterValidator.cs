/*
 * Cross-checks two files: the DefaultScreen param in the Common section of the settings file must
 * name a screen element in the screen file. Both files are first checked for well-formedness, and
 * any failure there makes this validator return an empty list. A blank DefaultScreen value or a
 * missing screen root also yields no result.
 */
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Configuration.Interfaces;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Brarovo.Front.Api.TordeNo.Configuration.Validators
{
	public class SemanticParameterValidator : IConfigFileValidator
	{
		private readonly string settingsPath;
		private readonly string screenPath;

		private readonly XmlFileWellFormedValidator settingsValidator;
		private readonly XmlFileWellFormedValidator screenValidator;

		private readonly ILogger logger;

		public SemanticParameterValidator(ILogger logger, string settingsPath, string screenPath)
		{
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.settingsPath = settingsPath ?? throw new ArgumentNullException(nameof(settingsPath));
			this.screenPath = screenPath ?? throw new ArgumentNullException(nameof(screenPath));

			// Проверка на корректность XML, чтобы избежать исключений при XDocument.Load
			settingsValidator = new XmlFileWellFormedValidator(logger, this.screenPath, true);
			screenValidator = new XmlFileWellFormedValidator(logger, this.settingsPath, true);
		}

		public List<ValidationResult> Validate()
		{
			// Results from the inner well-formedness checks are never copied into this list, so
			// their messages are discarded here.
			var results = new List<ValidationResult>();

			// Если первая проверка не пройдена, нет смысла проводить вторую
			if (settingsValidator.Validate().Count > 0
				|| screenValidator.Validate().Count > 0)
				return results;

			// корректность XML гарантируется проверками выше
			var settingsDoc = settingsPath.LoadWithLogging(logger);
			var screenDoc = screenPath.LoadWithLogging(logger);

			// Takes the first Section named Common anywhere in the document, then its first Param
			// named DefaultScreen. Each ?. turns a missing step into null, which the blank check
			// below then skips.
			string defaultScreen = settingsDoc.Descendants("Section")
				.FirstOrDefault(s => s.Attribute("name")?.Value == "Common")?
				.Descendants("Param")
				.FirstOrDefault(p => p.Attribute("name")?.Value == "DefaultScreen")?
				.Attribute("value")?.Value;

			if (string.IsNullOrWhiteSpace(defaultScreen))
				return results; // Нет значения – пропускаем проверку

			var screenRoot = screenDoc.Root;
			if (screenRoot == null)
				return results;

			// Only direct children of the root named screen are searched, and names are compared
			// ignoring case: DefaultScreen "Main" matches <screen name="main">, but a screen
			// nested deeper does not count. A missing name attribute casts to null and never
			// matches.
			if (!screenRoot.Elements("screen")
						 .Any(e => string.Equals((string)e.Attribute("name"), defaultScreen,
												 StringComparison.OrdinalIgnoreCase)))
			{
				// The result points at the settings file, where the value lives, while the message
				// names the screen file by its file name only.
				results.Add(new ValidationResult(
					ExceptionType.ParameterInvalid,
					ExceptionLevel.NonCritical,
					string.Format(CriticalMessages.MissingValueAttributeForParam,
								  "DefaultScreen",
								  Path.GetFileName(screenPath)),
					settingsPath));
			}

			return results;
		}
	}
}
