using System;
using System.IO;
using System.Linq;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using Brarovo.Front.Api.TordeNo.Configuration.Validators;
using NLog;
using Xunit;

namespace TordeNo.Tests.Base
{
    public class ConfigurationTests
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each call gets a fresh GUID name, so tests running in parallel never write to the same
        /// file.
        /// </summary>
        private static string WriteTemp(string xml)
        {
            var path = Path.Combine(Path.GetTempPath(), $"tordeno-{Guid.NewGuid():N}.xml");
            File.WriteAllText(path, xml);
            return path;
        }

        [Fact]
        public void Shipped_settings_load_into_typed_sections_and_pass_validation()
        {
            // Reads the shipped settings file, so the values asserted below must change whenever
            // that file changes.
            var settings = new Settings(new CalvaraConfigurationProvider(ConfigurationHelper.GetSettingsFileFullPath(), Logger));

            Assert.Equal(OrderOriginTypes.Counter, settings.Common.OrderOrigin);
            Assert.Equal(100000, settings.Common.CashSumLimit);
            Assert.Single(settings.PaymentRefundOptions.PaymentRefunds);
            Assert.Equal(6, settings.DeliveryOperatorsOptions.Operators[0].OrderNumberLength);
            Assert.Equal(new[] { "CASHIER" }, settings.CashierPermissionCodes);

            var result = new ConfigurationValidationService(Logger).Validate();
            Assert.False(result.HasCriticalErrors);
        }

        [Fact]
        public void Provider_skips_unconvertible_values_and_rejects_duplicate_sections()
        {
            // "abc" cannot convert for CashSumLimit while MaxStornoDays can; the two Size sections
            // are the duplicate case.
            var path = WriteTemp("<Settings><Section name=\"Common\"><Param name=\"CashSumLimit\" value=\"abc\" /><Param name=\"MaxStornoDays\" value=\"3\" /></Section>" +
                                 "<Section name=\"Size\" /><Section name=\"Size\" /></Settings>");
            var provider = new CalvaraConfigurationProvider(path, Logger);

            var common = provider.GetSection<Common>("Common");
            // The unconvertible value is skipped and the property keeps its default 0, while the
            // valid parameter beside it still loads.
            Assert.Equal(0, common.CashSumLimit);
            Assert.Equal(3, common.MaxStornoDays);
            // A missing section gives an empty array or null rather than an exception.
            Assert.Empty(provider.GetArray("Missing"));
            Assert.Null(provider.GetComplexSection<PaymentRefundOptions>("Missing"));
            Assert.Throws<ArgumentException>(() => provider.GetSection<Size>("Size"));
        }

        [Fact]
        public void Broken_settings_files_give_critical_errors()
        {
            // The XML is left unclosed, so the file cannot be parsed at all.
            var malformed = new SettingsFileValidator(Logger, WriteTemp("<Settings><Section>")).Validate();
            Assert.Contains(malformed, r => r.ExceptionLevel == ExceptionLevel.Critical);

            // PluginSettings is marked critical: without it the plugin cannot start.
            var missingCritical = new SettingsFileValidator(Logger, WriteTemp("<Settings><Section name=\"Common\" /></Settings>")).Validate();
            Assert.Contains(missingCritical, r => r.ExceptionType == ExceptionType.SectionMissing && r.ExceptionLevel == ExceptionLevel.Critical);
            Assert.True(new ConfigurationValidationResult(missingCritical).HasCriticalErrors);

            // Replace matches the exact attribute text of the shipped file; if that text changes,
            // nothing is replaced and Assert.Single fails on an empty result.
            var badValue = File.ReadAllText(ConfigurationHelper.GetSettingsFileFullPath())
                .Replace("name=\"CommandExecuteTries\" value=\"3\"", "name=\"CommandExecuteTries\" value=\"three\"");
            var badResults = new SettingsFileValidator(Logger, WriteTemp(badValue)).Validate();
            Assert.Single(badResults);
            Assert.Equal(ExceptionType.ParameterInvalid, badResults[0].ExceptionType);
        }

        [Fact]
        public void Default_screen_must_name_a_product_screen()
        {
            // "Nowhere" is not among the screens defined in the second file, which name only
            // "Main".
            var settings = WriteTemp("<Settings><Section name=\"Common\"><Param name=\"DefaultScreen\" value=\"Nowhere\" /></Section></Settings>");
            var screens = WriteTemp("<screens><screen name=\"Main\" /></screens>");

            var results = new SemanticParameterValidator(Logger, settings, screens).Validate();

            // An unknown default screen is reported as non-critical.
            Assert.Contains(results, r => r.ExceptionType == ExceptionType.ParameterInvalid && r.ExceptionLevel == ExceptionLevel.NonCritical);
        }
    }
}
