/*
 * Request command identifying a product by code and Guid, where the constructor requires a
 * non-blank code.
 */
using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получить информацию о продукте по его коду
    /// </summary>
    public class GetProductInfo : IPluginCommand
    {
        /// <summary>
        /// Код продукта
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// ProductId is not checked, so Guid.Empty is accepted alongside a valid code.
        /// </summary>
        public Guid ProductId { get; set; }

        public GetProductInfo(string productCode, Guid productId)
        {
            if (String.IsNullOrWhiteSpace(productCode))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(productCode));
            }
            // Both setters are public, so a later assignment can replace the code that the
            // constructor checked.
            ProductCode = productCode;
            ProductId = productId;
        }
    }
}
