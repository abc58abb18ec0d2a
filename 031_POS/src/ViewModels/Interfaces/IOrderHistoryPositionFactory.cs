/*
 * Builds a list of history positions from window info and also receives the previous list.
 */
using System.Collections.Generic;
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface IOrderHistoryPositionFactory
    {
        public List<IOrderHistoryPositionViewModel> FillPositions(IWindowInfo window,
            List<IOrderHistoryPositionViewModel> previousPositions);
    }
}
