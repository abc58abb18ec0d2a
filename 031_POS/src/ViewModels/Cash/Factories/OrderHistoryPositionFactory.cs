/*
 * Builds the rows of the order-history receipt for the selected past order. Item rows come first,
 * then a blank row, then payment rows. A total row and a close-date row follow only when the last
 * row has a price. The list ends with a blank row. The result is compared row by row with the
 * previous list, and the previous instance is returned when nothing changed, so callers can tell a
 * real change by reference.
 */
using System.Collections.Generic;
using System.Linq;
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components;
using POS.ViewModels.Cash.Components.Simple.ForGrid;
using POS.ViewModels.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace POS.ViewModels.Cash.Factories
{
    public class OrderHistoryPositionFactory : IOrderHistoryPositionFactory
    {
        public List<IOrderHistoryPositionViewModel> FillPositions(IWindowInfo window, List<IOrderHistoryPositionViewModel> previousPositions)
        {
            if (window.HistoryOrders?.Orders != null && window.HistoryOrders.Orders.Length > 0)
            {
                // The selected order is picked by index from the array; the length check above
                // only guarantees the array is not empty.
                var order = window.HistoryOrders?.Orders[window.HistoryOrders.SelectedOrder];
                if (order != null)
                {
                    var items = order.Items;
                    var emptyIfZero = window.HistoryOrders.IsHiddenZeroPrice;
                    if (items != null)
                    {
                        // Amounts of zero show an empty count. Sums are stored in hundredths, so a
                        // ResultSum of 12550 becomes 125.50 before formatting. Names join the
                        // kitchen size name and the item name, trimmed so a missing part leaves no
                        // stray space.
                        var newPositions = new List<IOrderHistoryPositionViewModel>(items.Select(x => new OrderHistoryPositionViewModel
                        {
                            Count = x.Amount != 0 ? x.Amount.ToString() : "",
                            Name = (x.ProductSizeKitchenName + " " + x.Name).Trim(),
                            Price = ((decimal) x.ResultSum / 100.0m).ToPriceText(emptyIfZero)
                        }))
                        {
                            // The collection initializer appends one empty row after all item
                            // rows, separating items from payments.
                            new OrderHistoryPositionViewModel()
                        };
                        newPositions.AddRange(
                            order.Payments.Select(x =>
                                new OrderHistoryPositionViewModel
                                {
                                    Price = ((decimal) x.Value / 100.0m).ToPriceText(emptyIfZero),
                                    Name = GetPaymentName(x),
                                }));

                        // With no payments, the last row is the empty separator, so no total or
                        // date is added. With payments, the last payment's price text decides.
                        if (!string.IsNullOrWhiteSpace(newPositions.Last().Price))
                        {
                            newPositions.Add(new OrderHistoryPositionViewModel
                            {
                                Name = $"ИТОГО {order.OrderType.ToPresentationString()}",
                                Price = order.OrderSumAsString,
                            });
                            // MinValue is treated as "no close time", and the date row is skipped.
                            if (order.CloseTime != System.DateTime.MinValue)
                            {
                                newPositions.Add(new OrderHistoryPositionViewModel
                                {
                                    Name = $"Дата: {order.CloseTime:dd.MM.yy, HH:mm}",
                                });
                            }
                        }
                        newPositions.Add(new OrderHistoryPositionViewModel
                        {
                            Name = "",
                            Price = "",
                        });

                        // Lists count as equal only when their lengths match and every row has the
                        // same count, name and price and a null Positions on both sides. The list
                        // always has at least two rows, so the loop runs.
                        var equal = false;
                        if (previousPositions.Count == newPositions.Count)
                        {
                            for (var i = 0; i < newPositions.Count; i++)
                            {
                                equal = newPositions[i].Count == previousPositions[i].Count
                                    && newPositions[i].Name == previousPositions[i].Name
                                    && newPositions[i].Positions == null
                                    && previousPositions[i].Positions == null
                                    && newPositions[i].Price == previousPositions[i].Price;
                                if (!equal)
                                    break;
                            }
                        }
                        return equal ? previousPositions : newPositions;
                    }
                }
            }

            
            // No order or no items yields an empty list. An already empty previous list is
            // returned as is, so no new reference is produced.
            return previousPositions.Count == 0 ? previousPositions : new List<IOrderHistoryPositionViewModel>();
        }

        /// <summary>
        /// Cash, card and SBP get fixed labels. External payments and discounts use their own name,
        /// and any other type gets an empty name.
        /// </summary>
        private static string GetPaymentName(IPastOrderPaymentInfo payment)
        {
            return payment.Type switch
            {
                PaymentTypes.Cash => "НАЛИЧНЫЕ",
                PaymentTypes.Card => "БАНКОВСКАЯ КАРТА",
                PaymentTypes.Sbp => "СБП",
                PaymentTypes.ExternalPayment => payment.Name,
                PaymentTypes.Discount => payment.Name,
                _ => string.Empty
            };
        }
    }
}
