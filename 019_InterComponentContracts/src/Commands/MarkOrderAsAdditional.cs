using System;
using InterComponentContracts.Dto;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Отметить текущий заказ, как вторичный к родительскому. Родитель и себя можно указать по номеру заказа, по его id, по documentNumber или по его id.
    /// </summary>
    public class MarkOrderAsAdditional : IPluginCommand
    {
        /// <summary>
        /// Команда для обозначения заказа дополнительным
        /// </summary>
        /// <param name="currentOrderNumber">Номер заказа для обозначения вторичным</param>
        /// <param name="currentOrderId">Id заказа для обозначения вторичным</param>
        /// <param name="parentOrderNumber">Номер родительского заказа</param>
        /// <param name="parentOrderId">Id родительского заказа</param>
        public MarkOrderAsAdditional(int currentOrderNumber, Guid currentOrderId, int? parentOrderNumber, Guid parentOrderId)
        {
            // Zero and negative numbers are rejected for the current order, while the parent
            // number may be null.
            if (currentOrderNumber <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(currentOrderNumber));
            }
            CurrentOrderNumber = currentOrderNumber;
            // Both Guids accept Guid.Empty, and the public setters allow values to be changed
            // after construction.
            CurrentOrderId = currentOrderId;
            ParentOrderNumber = parentOrderNumber;
            ParentOrderId = parentOrderId;
        }

        /// <summary>
        /// Номер заказа для обозначения вторичным
        /// </summary>
        public int CurrentOrderNumber { get; set; }

        /// <summary>
        /// Id заказа для обозначения вторичным
        /// </summary>
        public Guid CurrentOrderId { get; set; }

        /// <summary>
        /// Номер родительского заказа
        /// </summary>
        public int? ParentOrderNumber { get; set; }

        /// <summary>
        /// Id родительского заказа
        /// </summary>
        public Guid ParentOrderId { get; set; }
    }
}
