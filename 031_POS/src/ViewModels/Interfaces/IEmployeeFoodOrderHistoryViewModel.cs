/*
 * Control that wraps an optional history-orders view-model and has an Updated timestamp.
 */
using System;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IEmployeeFoodOrderHistoryViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        DateTime Updated { get; set; }

        IHistoryOrdersViewModel? HistoryOrders { get; set; }
    }
}
