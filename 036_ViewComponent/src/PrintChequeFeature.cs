/*
 * Holds the state of a cheque reprint search: the typed order number, the found orders, the search
 * parameters, and the chosen order with its index. Defaults avoid nulls except for SelectedOrder.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;

namespace ViewComponent
{
    public class PrintChequeFeature
    {
        public string OrderNum { get; set; } = string.Empty;
        public PastOrderDto[] Orders { get; set; } = { };
        public PrintOrderSearchParams PrintOrderSearchParams = new PrintOrderSearchParams();
        public int SelectedOrderIndex { get; set; }
        public PastOrderDto SelectedOrder { get; set; }
    }
}
