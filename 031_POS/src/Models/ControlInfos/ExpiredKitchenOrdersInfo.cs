/*
 * Wraps an array of ExpiredKitchenOrder items that starts as the shared empty array rather than
 * null.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;

namespace POS.Models.ControlInfos
{
    public class ExpiredKitchenOrdersInfo : IExpiredKitchenOrdersInfo
    {
        public ExpiredKitchenOrder[] KitchenOrders { get; set; } = Array.Empty<ExpiredKitchenOrder>();
    }
}
