using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Изменить комментарий к доставке
    /// </summary>
    public class ChangeDeliveryComment : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Команда для изменения комментария к доставке
        /// </summary>
        /// <param name="orderNumber">Номер заказа доставки</param>
        /// <param name="orderId">Id заказа доставки</param>
        /// <param name="newComment">Новый комментарий</param>
        public ChangeDeliveryComment(int orderNumber, OrderId orderId, string newComment) : base(orderNumber, orderId)
        {
            // An empty string is accepted, so a comment can be cleared; only null is rejected.
            NewComment = newComment ?? throw new ArgumentNullException(nameof(newComment));
        }

        /// <summary>
        /// Новый комментарий
        /// </summary>
        public string NewComment { get; }
    }
}
