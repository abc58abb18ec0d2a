using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Оплатить заказ из формы доставки и перевести его в закрытый
    /// </summary>
    public class PayExternalOrder : OrderBasedArguments, IPluginCommand
    {
        #region Constructors

        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        public PayExternalOrder(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }

        #endregion
    }
}
