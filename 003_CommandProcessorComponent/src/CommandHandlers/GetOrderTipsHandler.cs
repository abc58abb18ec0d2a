/*
 * Fetches a tip suggestion for an order. CreateCommand reads an auto number and an order id from
 * the command text, AdvService is queried with the order id, and GetDto reduces the response to
 * its auto number plus the first tip's products and message.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Promo;
using Integration.AdvPlugin;
using Integration.AdvPlugin.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetOrderTipsHandler : IPluginCommandHandler
    {
        private readonly AdvService advService;

        public GetOrderTipsHandler(AdvService advService)
        {
            this.advService = advService ?? throw new ArgumentNullException(nameof(advService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(GetOrderTips));

            GetOrderTipsResponse response = advService.GetOrderTips(cmd.OrderId.Value);
            // The auto number written to the reply comes from the service response, not from the
            // parsed command.
            result.Ok(XmlSerializerHelper.Serialize(GetDto(response)));

            return result;
        }

        private GetOrderTipsDto GetDto(GetOrderTipsResponse response)
        {
            return new GetOrderTipsDto
            {
                AutoNumber = response.AutoNumber,
                OrderTipSuggestion = new OrderTipSuggestionDto
                {
                    ProductIds = response.OrderTips.FirstOrDefault()?.ProductIds,
                    TipMessage = response.OrderTips.FirstOrDefault()?.TipMessage
                }
            };
        }

        private static GetOrderTips CreateCommand(string serializedCommandWithArguments)
        {
            // Expects at least three space-separated tokens. The second must parse as an int, and
            // the third goes to OrderId.CreateFromCommandArgument. int.Parse throws
            // FormatException on non-numeric text.
            var args = serializedCommandWithArguments.Split(' ');
            var orderAutoNumber = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            return new GetOrderTips(orderAutoNumber, orderId);
        }
    }
}
