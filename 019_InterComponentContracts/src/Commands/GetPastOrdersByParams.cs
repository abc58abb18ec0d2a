using InterComponentContracts.Dto;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Позволяет получить список заказов по указанным в параметрах данным.
    /// </summary>
    public class GetPastOrdersByParams : IPluginCommand
    {
        /// <summary>
        /// Not set by any constructor; it stays null unless assigned.
        /// </summary>
        public StornoOrderSearchParams SearchParams { get; set; }
    }
}
