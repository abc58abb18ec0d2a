/*
 * Looks up a product through PluginContext and returns its description and menu image as XML. It
 * returns an error when the product is missing or the lookup throws.
 */
using System;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetProductInfoCommandHandler : IPluginCommandHandler
    {
        private readonly ILogger logger;
        public GetProductInfoCommandHandler(ILogger logger)
        {
            this.logger = logger;
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(GetProductInfo));

            try
            {
                // A null result from TryGetProductById is reported below as "Product not found"
                // with the flag false.
                var product = PluginContext.Operations.TryGetProductById(cmd.ProductId);
                if (product != null)
                {
                    var res = new GetProductInfoCommandResult
                    {
                        Description = product.Description,
                        Image = product.TryGetProductMenuImage()
                    };

                    result.Ok(XmlSerializerHelper.Serialize(res));
                }
                else
                {
                    result.Error("Product not found", false);
                }
            }
            catch (Exception ex)
            {
                // Unlike the not-found case, an exception passes its own message and sets the flag
                // to true.
                logger.Error(ex);
                result.Error(ex.Message, true);
            }

            return result;
        }

        private static GetProductInfo CreateCommand(string command)
        {
            // The second token is passed as the first constructor argument, and the third must
            // parse as a Guid. Input with fewer than three tokens, or a bad Guid, throws before
            // Handle's try block.
            var args = command.Split(' ');
            var barcode = args[1];
            var cashierId = Guid.Parse(args[2]);
            return new GetProductInfo(barcode, cashierId);
        }
    }
}
