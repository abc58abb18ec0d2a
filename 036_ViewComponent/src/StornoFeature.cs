/*
 * Holds the state of an order cancellation: the order number, write-off and cash flags that start
 * true, the found orders, search parameters, points of sale and bump terminals, plus the chosen
 * order and terminal.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;

namespace ViewComponent
{
    public class StornoFeature
    {
        public string OrderNum     { get; set; } = string.Empty;
        public bool IsWriteOff { get; set; } = true;
        public bool IsCash { get; set; } = true;
        public PastOrderDto[] Orders { get; set; } = { };
        public StornoOrderSearchParams Search { get; set; } = new StornoOrderSearchParams();
        public string PointsOfSale { get; set; } = string.Empty;
        public BumpTerminalDto[] BumpTerminals { get; set; } = System.Array.Empty<BumpTerminalDto>();
        /// <summary>
        /// The index and object properties are independent, and nothing here keeps them in step.
        /// </summary>
        public int SelectedOrderIndex { get; set; }
        public PastOrderDto SelectedOrder { get; set; }
        public int SelectedBumpTerminalIndex { get; set; }
        public BumpTerminalDto ActiveBumpTerminal { get; set; }
    }
}
