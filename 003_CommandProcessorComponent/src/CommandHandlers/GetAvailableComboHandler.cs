/*
 * Collects active products of the Combo or DynamicCombo types, lets ComboDataService build combo
 * data from them, and returns that data serialized to XML. The command string is not read.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Combo;
using InterComponentServices;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetAvailableComboHandler : IPluginCommandHandler
    {
        private readonly ComboDataService comboDataService;

        public GetAvailableComboHandler(ComboDataService comboDataService)
        {
            this.comboDataService = comboDataService ?? throw new ArgumentNullException(nameof(comboDataService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult("GetAvailableCombo");

            // ToList materializes the filtered products once before they are passed on; an empty
            // list is still handed to the service.
            var products = ctx.ScopedOperationService.GetActiveProducts()
                .Where(ax => ax.Type == ProductType.Combo || ax.Type == ProductType.DynamicCombo)
                .ToList();

            var serializeData = comboDataService.GetComboData(products);
            var data = XmlSerializerHelper.Serialize(serializeData);

            result.Ok(data);

            return result;
        }
    }
}
