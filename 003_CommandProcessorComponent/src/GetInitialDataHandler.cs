/*
 * Handles the GetInitialData command by collecting terminal configuration, cash register status,
 * the auto-order count, the logged-in cashier and the config-update flag into one
 * GetInitialDataCommandResult, returned XML-serialized inside a successful CommandResult. Calls
 * into the front API go through the context's scoped operation service, and the rest go through
 * the injected services and repository. Any exception from these calls propagates to
 * ExecuteCommand, which turns it into an error result.
 */
using System;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Dto;
using InterComponentServices;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Entities.Models;

namespace CommandProcessorComponent
{
	public class GetInitialDataHandler : IPluginCommandHandler
	{
		private readonly CashierService cashierService;
		private readonly ConfigUpdateStateService configUpdateStateService;
		private readonly CashConfiguration configuration;
		private readonly ILogger logger;
		private readonly IOrderCacheRepository savedOrderRepository;
		private readonly Settings settings;

		public GetInitialDataHandler(CashierService cashierService, ConfigUpdateStateService configUpdateStateService, CashConfiguration configuration,
			IOrderCacheRepository savedOrderRepository, Settings settings, ILogger logger)
		{
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.configUpdateStateService = configUpdateStateService ?? throw new ArgumentNullException(nameof( configUpdateStateService ));
			this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
			this.savedOrderRepository = savedOrderRepository ?? throw new ArgumentNullException(nameof(savedOrderRepository));
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}

		public CommandResult Handle( CommandExecutionContext ctx, string serializedCommandWithArguments )
		{
			var result = new CommandResult( commandName: "GetInitialData" );
			var resultData = new GetInitialDataCommandResult
			{
				IsConfigWithCashRegister = configuration.IsConfigWithCashRegister,
				CashType = configuration.CashType,
				CashNumber = TerminalNameParser.ParseTerminalNumber(configuration.TerminalName),
				RestaurantSectionName = configuration.RestaurantSection.LinkedRestaurantSectionName,
				HostRestaurantSections = configuration.RestaurantSection.AvailableForLinkingRestaurantSectionNames
			};

			// The register status is queried only when the configuration has a register; otherwise
			// it keeps its default.
			if( configuration.IsConfigWithCashRegister )
			{
				var credentials = ctx.ScopedOperationService.AuthenticateByPin("PIN_PLACEHOLDER");
				resultData.CashRegisterStatus = ctx.ScopedOperationService.TryGetCashRegisterStatus(credentials, logger);
			}

			// A configured main terminal name that does not contain the settings' main name is
			// reported as the backup terminal name.
			if( !configuration.MainTerminalName.Contains(settings.Common.MainTerminalName) )
			{
				resultData.BackupCashTerminalName = configuration.MainTerminalName;
			}

			resultData.AutoOrderCount = savedOrderRepository.GetOrderCount();

			// The cashier fields keep their defaults when no cashier is registered.
			if (cashierService.IsCashierRegistered())
			{
				var cashierCredentials = cashierService.GetRegisteredCashierCredentials();
				var cashier = ctx.ScopedOperationService.GetUser(cashierCredentials);
				resultData.IsCashierLogged = true;
				resultData.CashierName = cashier.Name;
			}

			// Short-circuit: FindState is not called unless the feature flag is on.
			resultData.NeedConfigUpdate = this.settings.PluginSettings.LightningConfigManagerFeatureEnabled && this.configUpdateStateService.FindState();

			this.logger.Info( "{@MethodName} command result: {@Result}", "GetInitialData", resultData );
			result.Ok( XmlSerializerHelper.Serialize( resultData ) );
			return result;
		}
	}
}
