using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Изменить тип заказа
    /// </summary>
    /// <remarks>
    /// На этот тип заказа должна быть установлена привязка заказов с источником "Плагин".
    /// </remarks>
    public class ChangeOrderType : OrderBasedArguments, IPluginCommand
    {
        #region Constructors

        /// <summary>
        /// Команда для изменения типа заказа
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="orderTypeName">Название нового типа заказа</param>
        public ChangeOrderType(int orderNumber, OrderId orderId, string orderTypeName) : base(orderNumber, orderId)
        {
            // An empty or whitespace name is rejected; whether the named type exists is left to
            // the handler.
            if (String.IsNullOrWhiteSpace(orderTypeName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(orderTypeName));
            }
            
            OrderTypeName = orderTypeName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Новый тип заказа
        /// </summary>
        public string OrderTypeName { get; }

        #endregion
    }
}
