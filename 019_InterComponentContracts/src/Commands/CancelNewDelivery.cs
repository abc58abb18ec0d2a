using InterComponentContracts.Dto;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Отменить доставку и перевести заказ в отклонённый
    /// </summary>
    public class CancelNewDelivery : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Команда для отмены доставки и перевода заказа в статус отклонённый
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        public CancelNewDelivery(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
