/*
 * Builds a view of a closed order from a PastOrderDto. Its item and payment lists become arrays of
 * PastOrderItemInfo and PastOrderPaymentInfo, and the scalar fields are copied across.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using System;
using System.Linq;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IPastOrderInfo"/>
    internal class PastOrderInfo : IPastOrderInfo
    {
        public DateTime CloseTime { get; set; }
        public IPastOrderItemInfo[] Items { get; set; }
        public int Number { get; set; }
        public OrderTypes OrderType { get; set; }
        public IPastOrderPaymentInfo[] Payments { get; set; }
        public decimal ResultSum { get; set; }
        public string OrderSumAsString { get; set; }
        public int CashRegisterNumber { get; set; }

        /// <summary>
        /// This form leaves Items and Payments null, unlike the converting constructor.
        /// </summary>
        public PastOrderInfo()
        {
        }

        /// <summary>
        /// pastOrderDto must not be null; each scalar field is copied unchanged.
        /// </summary>
        public PastOrderInfo( PastOrderDto pastOrderDto )
        {
            CloseTime = pastOrderDto.CloseTime;
            // A null item list becomes an empty array, so Items is not null after this
            // constructor; each element is converted through PastOrderItemInfo.
            Items = pastOrderDto.Items?.Select( item => new PastOrderItemInfo( item ) ).ToArray() ?? Array.Empty<IPastOrderItemInfo>();
            Number = pastOrderDto.Number;
            OrderType = pastOrderDto.OrderType;
            // Payments follow the same rule: a null list in the DTO gives an empty array.
            Payments = pastOrderDto.Payments?.Select( payment => new PastOrderPaymentInfo( payment ) ).ToArray() ?? Array.Empty<IPastOrderPaymentInfo>();
            ResultSum = pastOrderDto.ResultSum;
            OrderSumAsString = pastOrderDto.OrderSumAsString;
            CashRegisterNumber = pastOrderDto.CashRegisterNumber;
        }
    }
}
