/*
 * Copies one past order item's amount, name, kitchen size name and sum from its DTO.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IPastOrderItemInfo"/>
    public class PastOrderItemInfo : IPastOrderItemInfo
    {
        public int Amount { get; set; }
        public string Name { get; set; }
        public string ProductSizeKitchenName { get; set; }
        public int ResultSum { get; set; }

        /// <summary>
        /// Leaves Name and ProductSizeKitchenName null and both numbers at zero.
        /// </summary>
        public PastOrderItemInfo()
        {
        }

        /// <summary>
        /// itemDto must not be null; each field is read straight from it, with no conversion or
        /// rounding of the integer sum.
        /// </summary>
        public PastOrderItemInfo( PastOrderItemDto itemDto )
        {
            Amount = itemDto.Amount;
            Name = itemDto.Name;
            ProductSizeKitchenName = itemDto.ProductSizeKitchenName;
            ResultSum = itemDto.ResultSum;
        }
    }
}
