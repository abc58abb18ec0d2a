/*
 * Lists the terminals of one kitchen. Handle parses a kitchen Guid from the command text, fetches
 * that kitchen's terminals from the balancer service, and maps them, with the service's error and
 * message, into a serializable result. MapTo translates terminal mode strings into
 * KitchenMonitorsType values.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using Entities;
using Entities.Enums;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Kitchen;
using Integration.KdsBalancerPlugin;
using Integration.KdsBalancerPlugin.CallModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetKitchenTerminalsHandler : IPluginCommandHandler
    {
        private readonly IMultipleKitchenService kdsBalancerService;

        public GetKitchenTerminalsHandler(IMultipleKitchenService kdsBalancerService)
        {
            this.kdsBalancerService = kdsBalancerService ?? throw new ArgumentNullException(nameof(kdsBalancerService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            // The kitchen id is the second space-separated token. A missing token throws
            // IndexOutOfRangeException and a malformed Guid throws FormatException; neither is
            // caught here.
            var args = serializedCommandWithArguments.Split(' ');
            var kitchenId = Guid.Parse(args[1]);

            var result = new CommandResult(nameof(GetKitchenTerminals));

            var response = kdsBalancerService.GetKitchenTerminals(kitchenId);
            var serializableResponse = MapToDto(response);
            
            result.Ok(XmlSerializerHelper.Serialize(serializableResponse));
            return result;
        }

        private static GetKitchenTerminalsResult MapToDto(GetKitchenTerminalsResponse response)
        {
            return new GetKitchenTerminalsResult
            {
                Error = response.Error,
                Message = response.Message,
                Terminals = response.Terminals
                    .Select(a => new KitchenTerminalDto
                    {
                        Id = a.Id,
                        IsActive = a.IsDefault,
                        Name = a.Name ?? string.Empty,
                        Code = a.Code ?? string.Empty,
                        TerminalMode = MapTo(a.TerminalMode)
                    })
                    .ToArray()
            };
        }

        private static KitchenMonitorsType MapTo(string terminalMode)
        {
            // Matching is exact and case-sensitive, so "mfy" or a null mode falls to default and
            // becomes Undefined. Only the five upper-case codes map to named values.
            switch (terminalMode)
            {
                case "MFY":
                    return KitchenMonitorsType.Mfy;
                case "DRKDES":
                    return KitchenMonitorsType.Drkdes;
                case "EXPO":
                    return KitchenMonitorsType.Expo;
                case "PRESENTER":
                    return KitchenMonitorsType.Presenter;
                case "MINIORB":
                    return KitchenMonitorsType.Miniorb;
                default:
                    return KitchenMonitorsType.Undefined;
            }
        }
    }
}
