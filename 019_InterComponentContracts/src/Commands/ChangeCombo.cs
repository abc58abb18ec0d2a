using System;
using System.Collections.Generic;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Изменение аргументов комбо, без потери оплаты комб продуктов
    /// </summary>
    public class ChangeCombo : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Новый размер комбо
        /// </summary>
        public string ComboSize { get; }

        /// <summary>
        /// id комбо
        /// </summary>
        public OrderComboId OrderComboId { get; }

        /// <summary>
        /// Аргументы для предача в комбо
        /// </summary>
        public IReadOnlyList<ChangeComboStepArgument> ComboStepArgs { get; }

        /// <summary>
        /// All three arguments are required; an empty step list and an empty size string are still
        /// accepted.
        /// </summary>
        public ChangeCombo(int orderNumber, OrderId orderId, OrderComboId orderComboId, string comboSize,
            IReadOnlyList<ChangeComboStepArgument> comboStepArgs) : base(orderNumber, orderId)
        {
            // Null checks run in the order size, steps, combo id, so with several nulls the first
            // one found is reported.
            ComboSize = comboSize ?? throw new ArgumentNullException(nameof(comboSize));
            ComboStepArgs = comboStepArgs ?? throw new ArgumentNullException(nameof(comboStepArgs));
            OrderComboId = orderComboId ?? throw new ArgumentNullException(nameof(orderComboId));
        }
    }
}
