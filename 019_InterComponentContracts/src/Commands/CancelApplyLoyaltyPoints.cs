using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Отменить списание накопленных бонусных баллов
    /// </summary>
    public class CancelApplyLoyaltyPoints : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Команда для отмены списания накопленных бонусных баллов
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        public CancelApplyLoyaltyPoints(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
