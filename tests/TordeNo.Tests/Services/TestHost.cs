using System;
using System.IO;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Entities.Enums;
using Entities.Models;
using InterComponentServices;
using NLog;
using Xunit;

namespace TordeNo.Tests.Services
{
    /// <summary>
    /// The host stand-in the services run against. One host is attached to PluginContext for the
    /// services that reach the host there; the tests of this collection run one after another.
    /// </summary>
    public static class TestHost
    {
        public static readonly ILogger Logger = LogManager.GetLogger("Tests");

        private static readonly Lazy<InMemoryHost> attached = new Lazy<InMemoryHost>(() =>
        {
            var host = new InMemoryHost();
            host.Attach(new ConsoleLog());
            ExceptionMessageProvider.Initialize(ConfigurationHelper.GetExceptionMessagesFileFullPath(), Logger);
            return host;
        });

        public static InMemoryHost Attached => attached.Value;

        /// <summary>
        /// The shipped settings, with one text replaced when given.
        /// </summary>
        public static Settings Settings(string from = null, string to = null)
        {
            var path = ConfigurationHelper.GetSettingsFileFullPath();
            if (from != null)
            {
                var changed = Path.Combine(Path.GetTempPath(), $"tordeno-{Guid.NewGuid():N}.xml");
                File.WriteAllText(changed, File.ReadAllText(path).Replace(from, to));
                path = changed;
            }

            return new Settings(new CalvaraConfigurationProvider(path, Logger));
        }

        /// <summary>
        /// A fresh host (PluginContext stays on the attached one) and the cashier services of a
        /// terminal with a cash register, built as the plugin builds them.
        /// </summary>
        public static (InMemoryHost Host, CashConfiguration Config) FreshHost()
        {
            _ = Attached;
            var host = new InMemoryHost();
            return (host, new CashConfiguration(true, CashTypes.Counter_WithCashRegister, host.Data.HostTerminal, "Касса 1", "Касса 1", 1));
        }

        public static CashierService Cashier(InMemoryHost host, CashConfiguration config)
        {
            var cashSum = new CashSumService(host, config, Logger);
            cashSum.Initialize();
            var printer = new PrinterService(host, Logger, config.IsConfigWithCashRegister);
            printer.Initialize();
            var cashier = new CashierService(host, Logger, Settings().CashierPermissionCodes, cashSum, printer, config);
            cashier.Initialize();
            return cashier;
        }

        public static ICredentials Login(this InMemoryHost host, string pin) => host.AuthenticateByPin(pin);

        public static readonly Guid Burger = Guid.Parse("00000000-0000-0000-0008-000000000001");
        public static readonly Guid Fries = Guid.Parse("00000000-0000-0000-0008-000000000002");
        public static readonly Guid Ketchup = Guid.Parse("00000000-0000-0000-0008-000000000101");
        public static readonly Guid Ivanova = Guid.Parse("00000000-0000-0000-0009-000000000001");
        public static readonly Guid Sidorov = Guid.Parse("00000000-0000-0000-0009-000000000003");
    }

    [CollectionDefinition("Host")]
    public class HostCollection
    {
    }
}
