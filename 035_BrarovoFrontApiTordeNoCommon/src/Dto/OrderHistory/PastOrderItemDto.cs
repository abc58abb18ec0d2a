/*
 * Describes one line of a past order. Properties is init-only and starts as an empty list, while
 * Name and ProductSizeKitchenName stay null until set.
 */
using System.Collections.Generic;

namespace Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory
{
    public class PastOrderItemDto
    {
        public int Amount { get; set; }

        public string Name { get; set; }

        public string ProductSizeKitchenName { get; set; }

        public int ResultSum { get; set; }

        public List<PastOrderItemPropertyDto> Properties { get; init; } = new();
    }
}
