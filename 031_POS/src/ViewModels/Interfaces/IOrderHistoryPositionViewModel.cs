/*
 * History position with count, name and price strings and a read-only observable collection of
 * nested positions.
 */
using System;
using System.Collections.ObjectModel;

namespace POS.ViewModels.Interfaces
{
    public interface IOrderHistoryPositionViewModel
    {
        /// <summary>
        /// Заказы
        /// </summary>
        ObservableCollection<IOrderHistoryPositionViewModel> Positions { get; }

        String Count { get; set; }

        String Name { get; set; }

        String Price { get; set; }
    }
}
