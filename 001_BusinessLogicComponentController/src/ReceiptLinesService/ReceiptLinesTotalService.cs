/*
 * Adds the totals and payment section to orderNew.ReceiptLines according to order state, returning
 * new text without changing the order. A SubTotal order gets the total and payment lines. A
 * Finished order gets those plus the delivery payment type, the order number, an optional open
 * time and the closing line. All money values are stored in hundredths and divided by 100 before
 * ToPriceText.
 */
using Entities.DirtyModels;
using Entities.Enums;
using InterComponentContracts.Models;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System;
using System.Text;

namespace BusinessLogicComponent.Controller.ReceiptLinesService
{
    internal class ReceiptLinesTotalService
    {
        /// <summary>
        /// Entry marker that opens each block of lines.
        /// </summary>
        private const string Receiptitem = "ReceiptItem";
        private readonly OrderNew orderNew;
        private readonly Settings settings;

        public ReceiptLinesTotalService(OrderNew orderNew,
                                        Settings settings)
        {
            this.orderNew = orderNew;
            this.settings = settings;
        }

        /// <summary>
        /// A Finished order passes both checks, so its closing section follows the subtotal
        /// section; any other state returns ReceiptLines unchanged.
        /// </summary>
        public string GetReceiptLines()
        {
            string receiptLines = orderNew.ReceiptLines;
            if (orderNew.State == OrderState.SubTotal || orderNew.State == OrderState.Finished)
            {
                receiptLines = MakeSubtotalPaymentLines(receiptLines);
            }

            if (orderNew.State == OrderState.Finished)
            {
                receiptLines = MakeOrderFinishedPaymentLines(receiptLines);
            }
            return receiptLines;
        }

        private string MakeSubtotalPaymentLines(string lines)
        {
            StringBuilder linesBuilder = new StringBuilder();
            linesBuilder.Append(lines);
            linesBuilder.Append(Receiptitem).Append("\n");
            // The total line is labelled with the order type's presentation text; ReceiptTotal
            // 45000 reaches ToPriceText as 450.
            linesBuilder.Append("NormalReceiptLine;Black;;Итого ").Append(orderNew.OrderType.ToPresentationString())
                .Append(";").Append(((decimal)orderNew.ReceiptTotal / 100).ToPriceText(false)).Append(";2\n");


            // Separate cash, card and SBP lines appear only for orders that have no write-off
            // reason and are not delivery orders.
            if (string.IsNullOrWhiteSpace(orderNew.WriteOffReason) && !orderNew.IsDeliveryOrder && !orderNew.FinishedDeliveryOrder)
            {
                linesBuilder = MakeNormalPaymentLines(linesBuilder);
            }

            // For a write-off, the reason takes the place of a payment label and CashPaid is shown
            // beside it.
            if (!string.IsNullOrWhiteSpace(orderNew.WriteOffReason))
            {
                linesBuilder.Append(Receiptitem).Append("\n");
                linesBuilder.Append("NormalReceiptLine;Black;;").Append(orderNew.WriteOffReason).Append(";")
                    .Append(((decimal)orderNew.CashPaid / 100).ToPriceText(false)).Append(";2\n");
            }

            // An amount still due appears only when cash alone was paid and fell short: a total of
            // 50000 with cash 30000 prints 200.
            if (orderNew.ReceiptTotal - orderNew.CashPaid > 0 && orderNew.CardPaid == 0
                                                              && orderNew.SbpPaid == 0 && orderNew.CashPaid != 0)
            {
                linesBuilder.Append(Receiptitem).Append("\n")
                    .Append("NormalReceiptLine;Black;;К оплате;")
                    .Append(((decimal)(orderNew.ReceiptTotal - orderNew.CashPaid) / 100).ToPriceText(false))
                    .Append(";2\n");
            }

            // Change is printed once any payment exists, except for delivery orders.
            if (orderNew.CashPaid != 0 || orderNew.CardPaid != 0 || orderNew.SbpPaid != 0)
            {
                if (!orderNew.IsDeliveryOrder && !orderNew.FinishedDeliveryOrder)
                {
                    linesBuilder.Append(Receiptitem).Append("\n")
                        .Append("NormalReceiptLine;Black;;СДАЧА;")
                        .Append(((decimal)orderNew.Change / 100).ToPriceText(false))
                        .Append(";2\n");
                }
            }
            return linesBuilder.ToString();
        }

        private string MakeOrderFinishedPaymentLines(string lines)
        {
            // Ensures an entry marker precedes the finishing lines when the text has none. After
            // MakeSubtotalPaymentLines has run, the text always contains one.
            if (!lines.Contains(Receiptitem))
            {
                lines += "ReceiptItem\n";
            }

            // When both delivery flags are set, FinishedDeliveryInfo wins because it is assigned
            // last.
            DeliveryInfo deliveryInfo = null;
            if (orderNew.IsDeliveryOrder)
            {
                deliveryInfo = orderNew.DeliveryInfo;
            }
            if (orderNew.FinishedDeliveryOrder)
            {
                deliveryInfo = orderNew.FinishedDeliveryInfo;
            }
            // Cancelled deliveries, and operators without a payment type name, add no payment
            // line.
            if (deliveryInfo != null && deliveryInfo.State != DeliveryOrderStates.Canceled)
            {
                if (deliveryInfo.DeliveryOperator?.PaymentTypeName != null)
                {
                    lines += "NormalReceiptLine;Black;;ОПЛ " + deliveryInfo.DeliveryOperator?.PaymentTypeName + ";;2\n";
                }
            }
            lines += CreateOrderNumberReceiptLine(orderNew.InternalOrder);
            // Only mobile orders cancelled by time-out print their open time, in the general "G"
            // date-time format of the current culture.
            if (orderNew.InternalOrder.IsCancelledMobileOrderByTimeOut)
            {
                lines += CreateOpenTimeReceiptLine(orderNew.InternalOrder.OpenTime);
            }
            lines += "NormalReceiptLine;Black;;*** КОНЕЦ ПРОДАЖИ ***;;2\n";
            return lines;
        }

        private static string CreateOpenTimeReceiptLine(DateTime openTime)
        {
            return "NormalReceiptLine;Black;;Дата заказа: " + openTime.ToString("G") + ";;2\n";
        }

        private StringBuilder MakeNormalPaymentLines(StringBuilder lines)
        {
            if (orderNew.CashPaid != 0)
            {
                lines.Append(Receiptitem).Append("\n");
                lines.Append("NormalReceiptLine;Black;;НАЛИЧНЫЕ;")
                    .Append(((decimal)orderNew.CashPaid / 100).ToPriceText(false)).Append(";2\n");
            }

            if (orderNew.CardPaid != 0)
            {
                lines.Append(Receiptitem).Append("\n");

                lines.Append("NormalReceiptLine;Black;;БАНКОВСКАЯ КАРТА;")
                    .Append(((decimal)orderNew.CardPaid / 100).ToPriceText(false)).Append(";2\n");
            }

            if (orderNew.SbpPaid != 0)
            {
                lines.Append(Receiptitem).Append("\n");
                lines.Append("NormalReceiptLine;Black;;СБП;")
                    .Append(((decimal)orderNew.SbpPaid / 100).ToPriceText(false)).Append(";2\n");
            }

            return lines;
        }

        private string CreateOrderNumberReceiptLine(InternalOrder order)
        {
            return "NormalReceiptLine;Black;;Номер заказа: "
                + GetPresentationGroupOrderNumber(order) + GetPresentationOrderNumber(order) + ";;2\n";
        }

        /// <summary>
        /// When the order belongs to a main order, returns that main order's number plus "/". The
        /// main order's external number is preferred over its internal number shortened by
        /// LimitOrderNumber: main "A1" and own external "B2" render "A1/B2".
        /// </summary>
        private string GetPresentationGroupOrderNumber(InternalOrder order)
        {
            if (!order.MainOrderNumber.HasValue)
            {
                return string.Empty;
            }
            string number;
            if (!String.IsNullOrWhiteSpace(order.MainOrderExternalNumber))
            {
                number = order.MainOrderExternalNumber;
            }
            else
            {
                number = ViewHelper.LimitOrderNumber(order.MainOrderNumber.ToString(), settings.Common.InternalNumberCount);
            }

            return number + "/";
        }

        /// <summary>
        /// An external order number is printed as is; otherwise OrderNum is passed through
        /// LimitOrderNumber with settings.Common.InternalNumberCount.
        /// </summary>
        private string GetPresentationOrderNumber(InternalOrder order)
        {
            if (String.IsNullOrEmpty(order.ExternalOrderNumber))
            {
                return ViewHelper.LimitOrderNumber(order.OrderNum, settings.Common.InternalNumberCount);
            }

            return order.ExternalOrderNumber;
        }
    }
}
