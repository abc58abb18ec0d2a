using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Уменьшить количество напечатанного продукта в позиции заказа
    /// </summary>
    public class DecreasePrintedOrderItemAmount : OrderItemBasedCommand, IPluginCommand
    {
        #region Constructors

        /// <summary>
        /// Only negatives are rejected here; the rule that the new amount must be below the current
        /// one is left to the handler.
        /// </summary>
        public int NewAmount { get; }

        public bool AsManager { get; }

        /// <summary>
        /// Команда для уменьшения количества уже заказанного (напечатанного) продукта в заказе
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="orderItemId">Id позиции заказа</param>
        /// <param name="newAmount">Новое количество, должно быть меньше текущего</param>
        /// <param name="asManager">При обновлении данных отметить позции как добавленные руководителем (без ввода PIN-кода)</param>
        public DecreasePrintedOrderItemAmount(int orderNumber, OrderId orderId, OrderItemId orderItemId, int newAmount, bool asManager)
            : base(orderNumber, orderId, orderItemId)
        {
            // The orderId check repeats the base constructor, which has already thrown on null.
            if (orderId == null)
            {
                throw new ArgumentNullException(nameof(orderId));
            }
            if (orderItemId == null)
            {
                throw new ArgumentNullException(nameof(orderItemId));
            }
            // Zero passes this check.
            if (newAmount < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(newAmount));
            }

            NewAmount = newAmount;
            AsManager = asManager;
        }

        #endregion
    }
}
