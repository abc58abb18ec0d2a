/*
 * Creates a check-for-order view-model from its info.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface ICheckForOrderFactory
    {
        ICheckForOrderViewModel Create(ICheckForOrderInfo info);
    }
}
