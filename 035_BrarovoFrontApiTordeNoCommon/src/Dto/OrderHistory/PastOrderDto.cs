/*
 * Describes one closed past order: its items, payments, total, number and type. Items and Payments
 * start null until assigned, and OrderSumAsString is filled from ResultSum by
 * UpdateSetPriceStringText in PriceFormatExtenstion.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory
{
    public class PastOrderDto
    {
        public DateTime CloseTime { get; set; }

        public List<PastOrderItemDto> Items { get; set; }

        public int Number { get; set; }

        public OrderTypes OrderType { get; set; }

        public List<PaymentDto> Payments { get; set; }

        public decimal ResultSum { get; set; }
        
        public string OrderSumAsString { get; set; }

        public int CashRegisterNumber { get; set; }
    }
}
