/*
 * Formats decimal prices as text and writes that text into past orders. ToPriceText formats with
 * N2 in the current culture, and the PastOrderDto overloads use it to fill OrderSumAsString from
 * ResultSum.
 */
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;

namespace Brarovo.Front.Api.TordeNo.Common.Helpers
{
    public static class PriceFormatExtenstion
    {
        public static string ToPriceText(this decimal price, bool emptyIfZero = false)
        {
            // Zero becomes empty only when emptyIfZero is set: 0 gives an empty string with the
            // flag, while 1234.5 gives 1,234.50 under an English culture.
            if (!emptyIfZero || price != decimal.Zero)
                return price.ToString("N2");

            return string.Empty;
        }

        public static PastOrderDto[] UpdateSetPriceStringText(this PastOrderDto[] orders,
            bool emptyPriceIfZero = false)
        {
            for (var idx = 0; idx < orders.Length; idx++)
            {
                // Each element is passed through the single-order overload and written back, and
                // the same array instance is returned.
                orders[idx] = UpdateSetPriceStringText(orders[idx], emptyPriceIfZero);
            }

            return orders;
        }

        public static PastOrderDto UpdateSetPriceStringText(this PastOrderDto orderDto,
            bool emptyPriceIfZero = false)
        {
            for (var idx = 0; idx < orderDto.Items.Count; idx++)
            {
                orderDto.OrderSumAsString = orderDto.ResultSum.ToPriceText(emptyPriceIfZero);
            }

            return orderDto;
        }
    }
}
