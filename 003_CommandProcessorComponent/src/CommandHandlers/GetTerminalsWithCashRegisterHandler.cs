/*
 * Lists the points of sale in this host's terminal group that have a cash register, returning each
 * one's name and register number as XML.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using InterComponentContracts.Commands;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetTerminalsWithCashRegisterHandler : IPluginCommandHandler
    {
        private readonly ILogger logger;

        public GetTerminalsWithCashRegisterHandler(ILogger logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult(nameof(GetTerminalsWithCashRegister));
            try
            {
                var hostTerminal = PluginContext.Operations.GetHostTerminalsGroup();
                // The host group must be fetched first because the points-of-sale query takes it
                // as its argument.
                var points = PluginContext.Operations.GetTerminalsGroupPointsOfSale(hostTerminal);
                var commandResult = points
                    .Where(x => x.CashRegister != null)
                    .Select(x => new PointOfSale
                    {
                        Name = x.Name,
                        CashRegisterNumber = x.CashRegister.Number
                    }).ToArray();

                result.Ok(XmlSerializerHelper.Serialize(commandResult));
            }
            catch (Exception exc)
            {
                // Any failure from the platform calls or mapping is logged and replaced by a fixed
                // error message instead of a partial list.
                logger.Error(exc);
                result.Error(@"Ошибка получения списка терминалов, с фискальным регистратором.", false);
            }
            return result;
        }
    }
}
