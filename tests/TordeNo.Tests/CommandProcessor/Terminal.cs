using System;
using System.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Services;
using Entities.Models;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using Xunit;
using static TordeNo.Tests.Services.TestHost;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// The command processor as the plugin builds it (services of 020, CommandProcessorServices, the
    /// component) on the attached host stand-in, with a cashier registered.
    /// </summary>
    public sealed class Terminal : IDisposable
    {
        public Terminal(Settings settings = null)
        {
            Host = Attached;
            Settings = settings ?? Settings();
            Config = new CashConfigurationFactory(Host, Logger).Create(Settings.Common.OrderOrigin);
            Config.SetRestaurantSection(new RestaurantConfigurationFactory(Settings.OrderOriginMappings, Host).BuildHostRestaurantSection(Settings.Common.OrderOrigin));
            Services = new Brarovo.Front.Api.TordeNo.PluginServices(Settings, Host, Logger);
            Services.ProductWithComboDataProvider.CreateData(); // as the product cache (032) does at its start
            Processor = new CommandProcessorServices(Settings, Config, Services, Host, Host, new Brarovo.Front.Api.LightningConfigManager.Contracts.LightningConfigManagerClient(), Logger);
            Component = new CommandProcessorComponent.CommandProcessorComponent(Host, Logger, Settings, Config, Processor.CashierService,
                Processor.PrinterService, Processor.CashSumService, Services.SharedOperationService, Processor.HandlerProviderFactory.Create());
            Component.InitDependency();
            if (!Processor.CashierService.IsCashierRegistered())
                Ok("RegisterCashier 101");
        }

        public InMemoryHost Host { get; }

        public Settings Settings { get; }

        public CashConfiguration Config { get; }

        public Brarovo.Front.Api.TordeNo.PluginServices Services { get; }

        public CommandProcessorServices Processor { get; }

        public CommandProcessorComponent.CommandProcessorComponent Component { get; }

        /// <summary>
        /// Runs the tab-separated commands through the component and returns the last one's result.
        /// </summary>
        public CommandResult Run(params string[] commands)
        {
            Component.InputCommands = string.Join("\t", commands);
            Component.InputCallModelAction();
            return XmlSerializerHelper.Deserialize<CommandResult>(Component.OutputCommandResult);
        }

        public string Ok(params string[] commands)
        {
            var result = Run(commands);
            Assert.True(result.CommandResultType == CommandResultTypes.Ok, $"{result.CommandName}: {result.ErrorMessage}");
            return result.Value;
        }

        public string Error(params string[] commands)
        {
            var result = Run(commands);
            Assert.Equal(CommandResultTypes.Error, result.CommandResultType);
            return result.ErrorMessage;
        }

        public T Ok<T>(params string[] commands) where T : class => XmlSerializerHelper.Deserialize<T>(Ok(commands));

        /// <summary>
        /// A new order of this terminal.
        /// </summary>
        public IOrder NewOrder() => Host.GetOrderById(Ok<OrderDto>("CreateOrder false").Id);

        /// <summary>
        /// Adds products (code, amount, size) to the order in one edit session; returns the new items' ids.
        /// </summary>
        public Guid[] Add(IOrder order, params (string Code, int Amount, string Size)[] products)
        {
            var ids = products.Select(_ => Guid.NewGuid()).ToArray();
            Ok(new[] { $"CreateEditSession {order.Number} {order.Id}" }
                .Concat(products.Select((p, i) => $"AddProduct {order.Number} {order.Id} {ids[i]} {p.Code} {p.Amount} - false {p.Size}".TrimEnd()))
                .Append("StopEditSession").ToArray());
            return ids;
        }

        public void ManagerLogin() => Ok("CheckManagerPermissions 201 2222");

        /// <summary>
        /// Prints the order's fiscal cheque and pays it in cash, as the cash button does.
        /// </summary>
        public void PayCash(IOrder order) => Ok($"PrintFiscalReceipt 1 {order.Id} Cash", $"AddTender 1 {order.Id} {(int)(order.ResultSum * 100)}");

        /// <summary>
        /// Puts another cashier on the shift (a new cafe session).
        /// </summary>
        public void Relogin(string badge)
        {
            Ok("UnregisterCashier");
            Ok($"RegisterCashier {badge}");
        }

        public void Dispose()
        {
            Processor.Dispose();
            Services.Dispose();
        }
    }
}
