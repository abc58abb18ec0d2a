/*
 * Builds history DTOs for closed orders. Payments come from the payment item mapper or, when an
 * order has none, from a write-off reason kept in its public external data. The order type goes
 * through the order type mapper. Only main-dish items are listed, each with properties taken from
 * product tags whose group name is tracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace InterComponentServices.Mappers
{
    public class PastOrderMapper : IPastOrderMapper
    {
        private readonly IOrderTypeMapper orderTypeMapper;
        private readonly IPaymentItemMapper paymentItemMapper;
        /// <summary>
        /// Holds the one tag group name passed to the constructor; a tag is copied into item
        /// properties only when its group name is in this list.
        /// </summary>
        private readonly List<string> trackableProductTags;

        public PastOrderMapper(IPaymentItemMapper paymentItemMapper, IOrderTypeMapper orderTypeMapper, string employeeFoodCategoryTagName)
        {
            this.paymentItemMapper = paymentItemMapper ?? throw new ArgumentNullException(nameof(paymentItemMapper));
            this.orderTypeMapper = orderTypeMapper ?? throw new ArgumentNullException(nameof(orderTypeMapper));
            this.trackableProductTags = new List<string> { employeeFoodCategoryTagName };
        }

        public PastOrderDto MapToDto(PastOrder pastOrder)
        {
            if (pastOrder == null)
                throw new ArgumentNullException(nameof(pastOrder));

            // Example: an order with no payments but a WriteOffReason entry gets one zero-value
            // write-off payment; with neither, it gets an empty list.
            var paymentDtos = pastOrder.Payments.Any()
                ? paymentItemMapper.MapToDto(pastOrder.Payments)
                : FindPaymentDtoFromPublicExternalData(pastOrder.PublicExternalData);

            return new PastOrderDto
            {
                CloseTime = pastOrder.CloseTime,
                Number = pastOrder.Number,
                ResultSum = pastOrder.Payments.Sum(ax => ax.Sum),
                CashRegisterNumber = pastOrder.CashRegister.Number,
                Payments = paymentDtos,
                OrderType = orderTypeMapper.MapToDto(pastOrder.OrderType),
                Items = pastOrder.Items.Where(ax => ax.IsMainDish).Select(bx => new PastOrderItemDto
                {
                    ProductSizeKitchenName = bx.ProductSize?.KitchenName,
                    Amount = (int) bx.Amount,
                    Name = bx.Product.Name,
                    ResultSum = (int) (bx.SumWithDiscounts * 100),
                    Properties = MapProperties(bx.Product)
                }).ToList(),
                OrderSumAsString = string.Empty
            };
        }

        public List<PastOrderDto> MapToDto(IReadOnlyCollection<PastOrder> pastOrders)
        {
            if (pastOrders == null)
                throw new ArgumentNullException(nameof(pastOrders));

            // A null element reaches the single-order overload, which throws
            // ArgumentNullException.
            return pastOrders.Select(MapToDto).ToList();
        }

        private List<PastOrderItemPropertyDto> MapProperties(IProduct product)
        {
            var properties = new List<PastOrderItemPropertyDto>();

            if (trackableProductTags.Count > 0)
            {
                var tags = product?.ProductTags;
                if (tags != null)
                {
                    // The null-conditional chain skips tags with no group; a null group name is
                    // kept only if null was the tracked name.
                    foreach (var productTag in tags.Where(x => trackableProductTags.Contains(x?.Group?.Name)))
                    {
                        properties.Add(new PastOrderItemPropertyDto
                        {
                            Id = productTag.Group.Name,
                            Value = productTag.Value
                        });
                    }
                }
            }

            return properties;
        }

        /// <summary>
        /// A null dictionary or a missing key gives an empty list.
        /// </summary>
        private List<PaymentDto> FindPaymentDtoFromPublicExternalData(IReadOnlyDictionary<string, string> publicExternalData)
        {
            var paymentDtos = new List<PaymentDto>();

            // The key is matched exactly. The payment has value 0 and type WriteOff so it adds
            // nothing to the totals.
            if (publicExternalData != null && publicExternalData.TryGetValue("WriteOffReason", out var writeOffReason))
            {
                paymentDtos.Add(new PaymentDto
                {
                    Name = writeOffReason,
                    Value = 0,
                    Type = PaymentTypes.WriteOff,
                    Status = InternalPaymentStatus.Storned
                });
            }

            return paymentDtos;
        }
    }
}
