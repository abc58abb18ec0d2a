using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Списать накопленные бонусные баллы
    /// </summary>
    public class ApplyLoyaltyPoints : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Команда для списания накопленных бонусных баллов
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        public ApplyLoyaltyPoints(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
