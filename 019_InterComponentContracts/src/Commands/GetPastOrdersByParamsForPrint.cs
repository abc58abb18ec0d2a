/*
 * Command whose only content is a settable PrintOrderSearchParams, which is null until assigned.
 */
using InterComponentContracts.Dto;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    public class GetPastOrdersByParamsForPrint : IPluginCommand
    {
        public PrintOrderSearchParams SearchParams { get; set; }
    }
}
