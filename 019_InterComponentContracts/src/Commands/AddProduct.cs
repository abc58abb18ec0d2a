using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using System;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Добавить продукт к позиции заказа
    /// </summary>
    public class AddProduct : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Код добавляемого продукта
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// Количество продуктов
        /// </summary>
        public int Amount { get; set; }

        /// <summary>
        /// Комментарий к добавляемой позиции
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Добавить как менеджер
        /// </summary>
        public bool AsManager { get; set; }

        /// <summary>
        /// Размер позиции
        /// </summary>
        public string Size { get; set; }

        /// <summary>
        /// Добавить к заказу с указанным Id новую позицию с указанным Id, содержащую продукт с указанным Code
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        public AddProduct(int orderNumber, OrderId orderId, string productCode, OrderItemId newProductItemId, int amount, string comment, bool asManager, string size) : base(orderNumber, orderId)
        {
            // Only the product code is validated; Amount, Comment, Size and NewProductItemId are
            // stored as given, so null, zero or negative values pass through.
            if (String.IsNullOrWhiteSpace(productCode))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(productCode));
            }

            ProductCode = productCode;
            Amount = amount;
            Comment = comment;
            AsManager = asManager;
            Size = size;
            // NewProductItemId may be null here; its setter is public, so a handler can fill in
            // the id of the created item after the fact.
            NewProductItemId = newProductItemId;
        }

        /// <summary>
        /// id созданной позиции заказа
        /// </summary>
        public OrderItemId NewProductItemId { get; set; }
    }
}
