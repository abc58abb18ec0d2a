using System;
using System.Collections.ObjectModel;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid
{
    /// <summary>
    /// Строка заказа в истории: количество, наименование, цена.
    /// </summary>
    public class OrderHistoryPositionViewModel : IOrderHistoryPositionViewModel
    {
        /// <summary>
        /// There is no change notification here, so later edits are not announced to bindings.
        /// </summary>
        public ObservableCollection<IOrderHistoryPositionViewModel> Positions { get; } = new ObservableCollection<IOrderHistoryPositionViewModel>();
        public String Count { get; set; } = string.Empty;
        public String Name { get; set; } = string.Empty;
        public String Price { get; set; } = string.Empty;
    }
}
