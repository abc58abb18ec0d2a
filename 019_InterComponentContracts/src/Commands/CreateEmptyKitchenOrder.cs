using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Создать пустую кухонную касту для заказа
    /// </summary>
    public class CreateEmptyKitchenOrder : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Создать пустую кухонную карту для заказа
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        public CreateEmptyKitchenOrder(int orderNumber, OrderId orderId) : base(orderNumber, orderId) {}
    }
}
