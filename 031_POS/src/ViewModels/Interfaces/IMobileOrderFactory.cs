/*
 * Creates a mobile order view-model from its info.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface IMobileOrderFactory
    {
        IMobileOrderViewModel Create(IMobileOrderInfo info);
    }
}
