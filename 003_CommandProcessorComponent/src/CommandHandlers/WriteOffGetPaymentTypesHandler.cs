/*
 * Lists the names of write-off payment types, leaving out the one configured for employee meals,
 * as an XML-serialized list of strings. An empty list is reported as an error with the text "no
 * types".
 */
using System.Collections.Generic;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class WriteOffGetPaymentTypesHandler : IPluginCommandHandler
    {
        private readonly Settings settings;

        public WriteOffGetPaymentTypesHandler(Settings settings)
        {
            this.settings = settings;
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var commandResult = new CommandResult(nameof(WriteOffGetPaymentTypes));

            // The exclusion compares names exactly and case-sensitively, so a type whose name
            // differs only in case stays in the list.
            List<IPaymentType> paymentTypes = ctx.ScopedOperationService.GetPaymentTypes()
                .Where(pt => pt.Kind == PaymentTypeKind.Writeoff && pt.Name != settings.PaymentTypes.EmployeeMealsPaymentTypeName).ToList();
           
            if (paymentTypes.Any())
            {
                commandResult.Ok(XmlSerializerHelper.Serialize(paymentTypes.Select(x => x.Name).ToList()));
            }
            else
            {
                commandResult.Error("no types");
            }
            
            return commandResult;
        }
    }
}
