/*
 * Runs each validator from ConfigurationValidatorsFactory in list order and pools all their
 * results into one ConfigurationValidationResult. If that result reports critical errors it throws
 * ApplicationConfigurationException, so a returned result never has critical errors.
 */
using Entities.Exceptions;
using NLog;
using Brarovo.Front.Api.TordeNo.Configuration.Interfaces;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using System.Collections.Generic;

namespace Brarovo.Front.Api.TordeNo.Configuration.Validators
{
	public class ConfigurationValidationService
	{
		private readonly IConfigFileValidator[] validators;

		public ConfigurationValidationService(ILogger logger)
		{
			// The validator set is fixed at construction, so each Validate call reruns the same
			// instances.
			validators = ConfigurationValidatorsFactory.GetValidators(logger);
		}

		public ConfigurationValidationResult Validate()
		{
			List<ValidationResult> results = new List<ValidationResult>();

			foreach (IConfigFileValidator validator in validators)
			{
				List<ValidationResult> currentFileValidationResults = validator.Validate();
				results.AddRange(currentFileValidationResults);
			}

			var configurationValidationResult = new ConfigurationValidationResult(results);

			if (configurationValidationResult.HasCriticalErrors)
			{
				throw new ApplicationConfigurationException("Configuration validation has a critical failed! " + configurationValidationResult.GetErrorMessages());
			}

			return configurationValidationResult;
		}
	}
}
