/*
 * Holds a closed order as settable values: the close time, number, order type, cash register
 * number, line items and payments, with the total kept both as a decimal and as a string.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace POS.Models.Interfaces
{
    public interface IPastOrderInfo
    {
        DateTime CloseTime { get; set; }

        IPastOrderItemInfo[] Items { get; set; }
        int Number { get; set; }
        OrderTypes OrderType { get; set; }
        IPastOrderPaymentInfo[] Payments { get; set; }
        /// <summary>
        /// This total is decimal, while the ResultSum of each line item is an int.
        /// </summary>
        decimal ResultSum { get; set; }
        string OrderSumAsString { get; set; }
        /// <summary>
        /// Номер кассы
        /// </summary>
        int CashRegisterNumber { get; set; }
    }
}
