/*
 * Builds the fixed list of file validators that ConfigurationValidationService runs, resolving
 * every file path through ConfigurationHelper when called. The settings and system screen files
 * get dedicated validators, most other files only a well-formedness check, the settings and
 * product screen pair a cross-file check, and the exception messages file its own validator.
 */
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Configuration.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace Brarovo.Front.Api.TordeNo.Configuration.Validators
{
	public static class ConfigurationValidatorsFactory
	{
		public static IConfigFileValidator[] GetValidators(ILogger logger)
		{
			// The third argument of XmlFileWellFormedValidator is true only for the product
			// buttons and product screen files and false for the other files.
			var validators = new List<IConfigFileValidator>
				             {
					             new SettingsFileValidator(logger, ConfigurationHelper.GetSettingsFileFullPath()),
					             new SystemScreensFileValidator(logger, ConfigurationHelper.GetScreenSystemFileFullPath()),
					             new XmlFileWellFormedValidator(logger, ConfigurationHelper.GetCodesFileFullPath(), false),
					             new XmlFileWellFormedValidator(logger, ConfigurationHelper.GetButtonsSystemFileFullPath(), false),
					             new XmlFileWellFormedValidator(logger, ConfigurationHelper.GetButtonsProductFileFullPath(), true),
					             new XmlFileWellFormedValidator(logger, ConfigurationHelper.GetScreenProductFileFullPath(), true),
					             new XmlFileWellFormedValidator(logger, ConfigurationHelper.GetManagerAuthButtonsFileFullPath(), false),
					             new XmlFileWellFormedValidator(logger, ConfigurationHelper.GetButtonsRestrictionFileFullPath(), false),
					             new SemanticParameterValidator(logger,ConfigurationHelper.GetSettingsFileFullPath(), ConfigurationHelper.GetScreenProductFileFullPath()),
					             new ExceptionMessageFileValidator(logger, ConfigurationHelper.GetExceptionMessagesFileFullPath())
				             };

			// The stop-list restriction file is optional: it is validated only when it exists, so
			// its absence adds no validator and no result.
			string stopListRestrictionFileFullPath = ConfigurationHelper.GetStopListRestrictionFileFullPath();
			if (File.Exists(stopListRestrictionFileFullPath))
			{
				validators.Add(new XmlFileWellFormedValidator(logger, stopListRestrictionFileFullPath, false));
			}
			return validators.ToArray();
		}
	}
}
