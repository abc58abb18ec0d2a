/*
 * Packs past orders into the HistoryOrders view model, with the selected order's number shown in
 * InfoRight.
 */
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent
{
    public static class OrdersHistoryHelper
    {
        public static HistoryOrders FillHistoryOrder(bool isHidden, PastOrderDto[] pastOrders, int selectedOrder, int internalNumberCount, bool emptyPriceIfZero = false)
        {
            // An empty array produces an empty model with SelectedOrder -1, and selectedOrder is
            // ignored.
            if (pastOrders.Length < 1)
            {
                return new HistoryOrders
                {
                    SelectedOrder = -1,
                    OrderItems = new PastOrderDto[] { },
                    InfoCenter = string.Empty,
                    InfoLeft = string.Empty,
                    InfoRight = string.Empty,
                    IsHiddenInUnderCheckArea = isHidden
                };
            }

            // Otherwise selectedOrder must be a valid index into pastOrders, since that order's
            // Number fills InfoRight.
            return new HistoryOrders
            {
                SelectedOrder = selectedOrder,
                OrderItems = pastOrders.UpdateSetPriceStringText(emptyPriceIfZero),
                InfoCenter = string.Empty,
                InfoLeft = string.Empty,
                InfoRight = LimitOrderNumber(pastOrders[selectedOrder].Number, internalNumberCount),
                IsHiddenInUnderCheckArea = isHidden
            };
        }

        /// <summary>
        /// -1 means no limit, so 1234 becomes "1234"; any other count is handled by
        /// ViewHelper.LimitOrderNumber.
        /// </summary>
        private static string LimitOrderNumber(int orderNumber, int internalNumberCount)
        {
            if (internalNumberCount == -1)
            {
                return orderNumber.ToString();
            }
            return ViewHelper.LimitOrderNumber(orderNumber, internalNumberCount);
        }
    }
}
