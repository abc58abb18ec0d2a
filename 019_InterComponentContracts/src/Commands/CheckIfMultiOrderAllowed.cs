using System;
using InterComponentContracts.Dto;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Проверить возможность открыть вторичные заказы к открытому заказу с данным id.
    /// </summary>
    public class CheckIfMultiOrderAllowed : IPluginCommand
    {
        /// <summary>
        /// Команда для проверки возможности вторичного заказа для открытого заказа с данным id
        /// </summary>
        /// <param name="parentOrderId">Id основного заказа</param>
        public CheckIfMultiOrderAllowed(Guid parentOrderId)
        {
            // Guid.Empty is not rejected.
            ParentOrderId = parentOrderId;
        }

        /// <summary>
        /// Id заказа, к которому проверяем возможность второго заказа.
        /// </summary>
        public Guid ParentOrderId { get; }
    }
}
