/*
 * Switches a kitchen group on or off, together with optional terminals, through the injected
 * multiple-kitchen service and returns the service response as an XML-serialized
 * SwitchTerminalResult. There is no try block, so parse errors and service exceptions propagate to
 * the caller.
 */
using System;
using System.Linq;

using CommandProcessorComponent.Interfaces;

using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Kitchen;

using Integration.KdsBalancerPlugin;
using Integration.KdsBalancerPlugin.CallModels;

using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    /// <summary>
    /// Включает или выключает кухонную группу и указанные точки продаж
    /// </summary>
    public class SwitchKitchenHandler : IPluginCommandHandler
    {
        private readonly IMultipleKitchenService multipleKitchenService;

        public SwitchKitchenHandler(IMultipleKitchenService multipleKitchenService)
        {
            this.multipleKitchenService = multipleKitchenService ?? throw new ArgumentNullException(nameof(multipleKitchenService));
        }
        
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var commandResult = new CommandResult(nameof(SwitchKitchen));
            var command = CreateCommand(serializedCommandWithArguments);
            // The result is Ok whenever the call returns; a failure reported by the service
            // travels only inside the payload's Error and Message fields.
            var dataResult = multipleKitchenService.SwitchKitchenGroupAndTerminals(command.KitchenId, command.IsKitchenTurnOn, command.Terminals);
            
            commandResult.Ok(XmlSerializerHelper.Serialize(MapToDto(dataResult)));

            return commandResult;
        }

        private static SwitchTerminalResult MapToDto(SwitchKitchenGroupAndTerminalsResponse result) => new SwitchTerminalResult
        {
            KitchenGroupId = result.KitchenGroupId,
            KitchenGroupIsActive = result.KitchenGroupIsActive,
            Error = result.Error,
            Message = result.Message
        };

        private static SwitchKitchen CreateCommand(string serializedCommandWithArguments)
        {
            // Expected tokens: command name, kitchen GUID, true or false, then optional terminals.
            var args = serializedCommandWithArguments.Split(' ');
            
            var kitchenId = Guid.Parse(args[1]);
            var isKitchenTurnOn = bool.Parse(args[2]);
            // The fourth token is a comma-separated list of GUIDs with no spaces. "<id> true"
            // alone gives an empty terminal array, and one malformed GUID fails the whole command.
            var terminals = args.Length > 3 ? args[3].Split(',').Select(Guid.Parse).ToArray() : Array.Empty<Guid>();

            return new SwitchKitchen(kitchenId, isKitchenTurnOn, terminals);
        }
    }
}
