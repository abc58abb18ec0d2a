/*
 * Creates a new ExpiredKitchenOrderViewModel on every call, so each filled order gets its own
 * instance.
 */
using POS.ViewModels.Interfaces.Kitchen;

namespace POS.ViewModels.Kitchen.Factories
{
    public class ExpiredKitchenOrderFactory : IExpiredKitchenOrderFactory
    {
        public IExpiredKitchenOrderViewModel Create()
        {
            return new ExpiredKitchenOrderViewModel();
        }
    }
}
