using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// При невозможности закрыть заказ (есть не напечатанные позиции) - напечатать их и закрыть
    /// </summary>
    public class ForceCloseOrder : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Команда для закрытия заказа
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        public ForceCloseOrder(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
