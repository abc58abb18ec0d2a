using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Изменить комментарий позиции заказа
    /// </summary>
    public class ChangeOrderItemComment : OrderItemBasedCommand, IPluginCommand
    {
        /// <summary>
        /// Команда для изменения комментария позиции заказа
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="orderItemId">Id позиции заказа</param>
        /// <param name="newComment">Новый комментарий</param>
        public ChangeOrderItemComment(int orderNumber, OrderId orderId, OrderItemId orderItemId, string newComment)
            : base (orderNumber, orderId, orderItemId)
        {
            // A null orderId never reaches this line because the base constructor throws first.
            if (orderId == null)
            {
                throw new ArgumentNullException(nameof(orderId));
            }
            if (orderItemId == null)
            {
                throw new ArgumentNullException(nameof(orderItemId));
            }
            // Unlike ChangeOrderComment, an empty or whitespace comment is rejected, so this
            // command cannot clear an item comment.
            if (String.IsNullOrWhiteSpace(newComment))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(newComment));
            }

            NewComment = newComment;
        }

        #region Properties

        /// <summary>
        /// Новый комментарий
        /// </summary>
        public string NewComment { get; }

        #endregion
    }
}
