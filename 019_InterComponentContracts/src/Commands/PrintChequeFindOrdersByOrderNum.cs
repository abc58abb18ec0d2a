/*
 * Mutable search command holding an order number as text plus a flag for partial matching, both
 * set after construction.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Найти заказы по номерам заказов
    /// </summary>
    public class PrintChequeFindOrdersByOrderNum : IPluginCommand
    {
        /// <summary>
        /// Kept as a string, so leading zeros or partial digits survive; it is null until assigned.
        /// </summary>
        public string OrderNumber { get; set; }
        public bool SearchByPartialNumber { get; set; }
        public PrintChequeFindOrdersByOrderNum()
        {
        }
    }
}
