using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Изменить количество продукта в позиции заказа
    /// </summary>
    public class ChangeOrderItemAmount : OrderItemBasedCommand, IPluginCommand
    {
        #region Constructors

        /// <summary>
        /// Amount is not range-checked here; zero and negative values are stored as given.
        /// </summary>
        public int Amount { get; }

        public bool AsManager { get; }

        /// <summary>
        /// Команда для изменения количества заказанного продукта
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="orderItemId">Id позиции заказа</param>
        /// <param name="amount">Новое количество</param>
        /// <param name="asManager">При обновлении данных отметить позции как добавленные руководителем (без ввода PIN-кода)</param>
        public ChangeOrderItemAmount(int orderNumber, OrderId orderId, OrderItemId orderItemId, int amount, bool asManager)
            : base (orderNumber, orderId, orderItemId)
        {
            // OrderItemId may be null here because the base class does not check it.
            Amount = amount;
            AsManager = asManager;
        }

        #endregion
    }
}
