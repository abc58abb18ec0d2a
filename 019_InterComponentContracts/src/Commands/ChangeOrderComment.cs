using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Изменить комментарий заказа
    /// </summary>
    public class ChangeOrderComment : OrderBasedArguments, IPluginCommand
    {
        #region Constructors

        /// <summary>
        /// Команда для изменения комментария заказа
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="newComment">Новый комментарий</param>
        public ChangeOrderComment(int orderNumber, OrderId orderId, string newComment) : base(orderNumber, orderId)
        {
            // Empty and whitespace comments are accepted; only null throws.
            NewComment = newComment ?? throw new ArgumentNullException(nameof(newComment));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Новый комментарий
        /// </summary>
        public string NewComment { get; }

        #endregion
    }
}
