using System;
using System.Collections.Generic;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Сделать комбо из продуктов
    /// </summary>
    public class MakeCombo : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Код комбо которое нужно добавить. Может измениться, так как могут быть коды с часов
        /// </summary>
        public string ComboCode { get; }

        /// <summary>
        /// Количество комбо
        /// </summary>
        public int ComboAmount { get; }

        /// <summary>
        /// Размер комбо который выбрал пользователь
        /// </summary>
        public string ComboSize { get; }

        /// <summary>
        /// Позиции из которых будет сделано комбо
        /// </summary>
        public List<ChangeComboStepArgument> OrderItemsArguments { get; }

        /// <summary>
        /// ComboAmount is not range-checked, unlike ChangeComboAmount, so zero and negative amounts
        /// pass.
        /// </summary>
        public MakeCombo(int orderNumber, OrderId orderId, string comboCode, int comboAmount, string comboSize,
            List<ChangeComboStepArgument> orderItemsArguments) : base(orderNumber, orderId)
        {
            // The null checks run in the order code, size, items.
            ComboCode = comboCode ?? throw new ArgumentNullException(nameof(comboCode));
            ComboAmount = comboAmount;
            ComboSize = comboSize ?? throw new ArgumentNullException(nameof(comboSize));
            OrderItemsArguments = orderItemsArguments ?? throw new ArgumentNullException(nameof(orderItemsArguments));
        }
    }
}
