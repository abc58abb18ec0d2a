/*
 * Reports whether each kitchen is active. It asks the multiple-kitchen service for kitchen and
 * queue statuses, copies the error, message and per-kitchen Id and IsActive into a serializable
 * result, and returns that as XML.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Kitchen;
using Integration.KdsBalancerPlugin;
using Integration.KdsBalancerPlugin.CallModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using InterComponentContracts.Commands;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetKitchenStatusesHandler : IPluginCommandHandler
    {
        private readonly IMultipleKitchenService multipleKitchenService;

        public GetKitchenStatusesHandler(IMultipleKitchenService multipleKitchenService)
        {
            this.multipleKitchenService = multipleKitchenService ?? throw new ArgumentNullException(nameof(multipleKitchenService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult(nameof(GetKitchenStatuses));

            // The service's Error and Message are carried inside the payload rather than turned
            // into a command error, so the result is Ok even when the service reports a failure.
            var statuses = multipleKitchenService.GetKitchensStatuses();
            var kitchens = MapToDto(statuses);

            result.Ok(XmlSerializerHelper.Serialize(kitchens));
            return result;
        }

        /// <summary>
        /// Only Id and IsActive are copied for each kitchen. Select throws ArgumentNullException if
        /// Kitchens is null.
        /// </summary>
        private static GetKitchenStatusResult MapToDto(GetKitchenAndQueueStatusesResponse kitchens)
        {
            return new GetKitchenStatusResult
            {
                Error = kitchens.Error,
                Message = kitchens.Message,
                Kitchens = kitchens.Kitchens
                    .Select(a =>
                        new KitchenStatusDto
                        {
                            Id = a.Id,
                            IsActive = a.IsActive
                        })
                    .ToArray()
            };
        }
    }
}
