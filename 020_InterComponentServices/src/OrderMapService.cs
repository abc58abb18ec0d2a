/*
 * Turns a front-end order into an OrderDto by combining values copied from the order, results of
 * the injected mappers, and values read from the order's string-keyed external data. Create first
 * builds the DTO from the order's own fields and payments. It then uses a `with` expression to add
 * items, combos, loyalty data and the external-data fields. When a key is missing, blank or
 * unparsable, each external-data reader falls back to a default such as null, an empty list,
 * Undefined or false, and logs parse failures as warnings, so one bad entry does not abort mapping
 * of the whole order. Money amounts become integer hundredths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Entities.Enums;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Dto.Promo.InternalDto;
using InterComponentServices.Interfaces;
using Integration.AdvPlugin.Common;
using Newtonsoft.Json;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace InterComponentServices
{
    public class OrderMapService
    {
        private readonly IOrderItemMapService itemMapService;
        private readonly IOrderComboMapper orderComboMapper;
        private readonly IPaymentItemMapper paymentItemMapper;
        private readonly IOrderTypeMapper orderTypeMapper;
        private readonly IOrderStatusMapper orderStatusMapper;
        private readonly IPromoMapper promoMapper;
        private readonly ITableMapper tableMapper;
        private readonly IGroupOrderDataMapper groupOrderDataMapper;
        private readonly ILogger log;

        public OrderMapService(
            IOrderItemMapService itemMapService,
            IOrderComboMapper orderComboMapper,
            IPaymentItemMapper paymentItemMapper,
            IOrderTypeMapper orderTypeMapper,
            IOrderStatusMapper orderStatusMapper,
            IPromoMapper promoMapper,
            ITableMapper tableMapper,
            IGroupOrderDataMapper groupOrderDataMapper,
            ILogger log)
        {
            // Every dependency is checked once here, so the mapping methods use these fields
            // without null checks.
            this.itemMapService = itemMapService ?? throw new ArgumentNullException(nameof(itemMapService));
            this.orderComboMapper = orderComboMapper ?? throw new ArgumentNullException(nameof(orderComboMapper));
            this.paymentItemMapper = paymentItemMapper ?? throw new ArgumentNullException(nameof(paymentItemMapper));
            this.orderTypeMapper = orderTypeMapper ?? throw new ArgumentNullException(nameof(orderTypeMapper));
            this.orderStatusMapper = orderStatusMapper ?? throw new ArgumentNullException(nameof(orderStatusMapper));
            this.promoMapper = promoMapper ?? throw new ArgumentNullException(nameof(promoMapper));
            this.tableMapper = tableMapper ?? throw new ArgumentNullException(nameof(tableMapper));
            this.groupOrderDataMapper = groupOrderDataMapper ?? throw new ArgumentNullException(nameof(groupOrderDataMapper));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public OrderDto Create(IOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            // The external data is fetched once and passed to every helper below, rather than
            // being requested again for each key.
            IReadOnlyDictionary<string, string> orderExternalData = order.GetOrderAllExternalData();

            // The casts to int truncate toward zero after scaling to hundredths, so a ResultSum of
            // 12.345 gives 1234. Payments are split by IsFiscalizedLocally into two lists, which
            // requires order.Payments to be non-null. GroupOrderData stays null when the order has
            // no GroupOrderId.
            var orderToReturn = new OrderDto
            {
                Total = (int) (order.ResultSum * 100),
                Comment = order.Comment,
                OrderNumber = order.Number,
                Id = order.Id,
                ExternalNumber = order.ExternalNumber,
                OriginName = order.OriginName,
                Revision = order.Revision,
                CookingPriority = order.CookingPriority,
                OpenTime = order.OpenTime,
                IsFiscalizedBeforePayment = order.IsFiscalizedBeforePayment,
                Tables = tableMapper.MapToDto(order.Tables),
                OrderType = orderTypeMapper.MapToDto(order.OrderType),
                Status = orderStatusMapper.MapToDto(order.Status),
                UnFiscalizedPayments = GetUnFiscalizedPayments(order, orderExternalData),
                FiscalizedLocallyPayments = paymentItemMapper.MapToDto(order.Payments.Where(ax => ax.IsFiscalizedLocally).ToList()),
                GroupOrderData = order.GroupOrderId is null ? null : groupOrderDataMapper.MapToDto(order.GroupOrderId.Value)
            };

            // Items are split by PrintTime: unprinted ones go to Items and printed ones to
            // PrintedItems. OfType keeps only IOrderProductItem entries, so other item kinds are
            // dropped. A null order.Items passes null to itemMapService.Create. PosState falls
            // back to an empty string, while the other string fields fall back to null.
            orderToReturn = orderToReturn with
            {
                Items = itemMapService.Create(order.Items?.Where(ax=>!ax.PrintTime.HasValue).OfType<IOrderProductItem>().ToArray()),
                PrintedItems = itemMapService.Create(order.Items?.Where(ax => ax.PrintTime.HasValue).OfType<IOrderProductItem>().ToArray()),

                RemovedItems = TryGetRemovedItems(orderExternalData),
                Combos = orderComboMapper.MapToDto(order.Combos),
                RemovedCombos = TryGetRemovedCombos(orderExternalData),

                LoyaltyData = TryGetPromos(orderExternalData),
                PosState = orderExternalData.TryGetValue("POS_STATE", out var posState) ? posState : string.Empty,
                TotalTimeStamp = orderExternalData.TryGetValue("TotalTimeStamp", out var orderTotalTimeStamp) ? orderTotalTimeStamp : null,
                IsTotalScreenLast = orderExternalData.TryGetValue("ORDER_TOTAL_SCREEN", out var isTotalScreenLast) ? isTotalScreenLast : null,
                ReceiptPhone = orderExternalData.TryGetValue("ReceiptPhone", out var receiptPhone) ? receiptPhone : null,
                ReceiptEmail = orderExternalData.TryGetValue("ReceiptEmail", out var receiptEmail) ? receiptEmail : null,
                SkipCar = orderExternalData.TryGetValue("IsSkipCarKey", out var isSkipCar) ? isSkipCar : null,
                IsCancelledMobileOrderByTimeOut = IsCancelledMobileOrderByTimeOut(orderExternalData),
                AutoOrderStatus = TryGetAutoOrderStatus(orderExternalData),
                SaveTime = TryGetDateTimeValue(orderExternalData, "SaveTime"),
                NonFiscalReceiptPrintTime = TryGetDateTimeValue(orderExternalData, "NonFiscalReceiptPrintTime"),
            };
            return orderToReturn;
        }

        /// <summary>
        /// A missing key hands null to bool.TryParse, which fails and leaves result false. Only
        /// text that bool.TryParse accepts as true, such as "True" or "true", yields true.
        /// </summary>
        private static bool IsCancelledMobileOrderByTimeOut(IReadOnlyDictionary<string, string> allOrderExternalData)
        {
            bool.TryParse(
                allOrderExternalData.TryGetValue(
                    "Brarovo.Front.Api.OrderClosingPlugin.CancelledLimit", out var value)
                    ? value
                    : null, out var result);
            return result;
        }

        /// <summary>
        /// A null list returns null rather than an empty list. Each element goes through the
        /// single-order Create, so a null element throws ArgumentNullException.
        /// </summary>
        public List<OrderDto> Create(IReadOnlyList<IOrder> orders)
        {
            return orders?.Select(Create).ToList();
        }

        /// <summary>
        /// Adds one synthetic cash payment to the mapped list when VirtualCashSum parses. The parse
        /// uses the current culture, and an amount of 150.5 becomes Value 15050. Its status follows
        /// the order: New for a new order, Processed otherwise. Unparsable text is only logged, and
        /// the list is returned without the extra payment.
        /// </summary>
        private List<PaymentDto> GetUnFiscalizedPayments(IOrder order, IReadOnlyDictionary<string, string> allOrderExternalData)
        {
            var unFiscalizedPayments = paymentItemMapper.MapToDto(order.Payments.Where(ax=>!ax.IsFiscalizedLocally).ToList());
            if (allOrderExternalData.TryGetValue("VirtualCashSum", out var virtualSumString))
            {
                if (decimal.TryParse(virtualSumString, out var virtualSum))
                {
                    unFiscalizedPayments.Add(new PaymentDto
                    {
                        Name = "Виртуальные наличные. Отсутствующие в системе iiko.",
                        Status = order.Status == OrderStatus.New 
                            ? InternalPaymentStatus.New
                            : InternalPaymentStatus.Processed,
                        Type = PaymentTypes.Cash,
                        Value = (int)(virtualSum * 100)
                    });
                }
                else
                {
                    log.Warn("Cannot parse data: {@VirtualSumData}", virtualSumString);
                }
            }
            return unFiscalizedPayments;
        }

        /// <summary>
        /// A missing key or blank value returns null silently, while a present value that is not in
        /// the round-trip "O" format logs a warning and also returns null. RoundtripKind keeps the
        /// DateTimeKind implied by the text, so a trailing Z yields a UTC value.
        /// </summary>
        private DateTime? TryGetDateTimeValue(in IReadOnlyDictionary<string, string> externalData, string externalDataKey)
        {
            if (externalData == null) return null;
            if (externalDataKey == null) return null;

            if (externalData.TryGetValue(externalDataKey, out var itemValue) && !string.IsNullOrWhiteSpace(itemValue))
            {
                if (DateTime.TryParseExact(itemValue, "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var dateTimeValue))
                {
                    return dateTimeValue;
                }
                log.Warn("External data {@ExternalData} by key {@ExternalDataKey} cannot be parsed to a DateTime value.", itemValue, externalDataKey);
            }

            return null;
        }

        /// <summary>
        /// Text that Enum.TryParse rejects leaves the default value of the enum, Undefined, which a
        /// missing or blank value also returns.
        /// </summary>
        private AutoOrderStatusTypes TryGetAutoOrderStatus(IReadOnlyDictionary<string, string> allOrderExternalData)
        {
            try
            {
                // Enum.TryParse is case-sensitive here and also accepts numeric text, so a number
                // with no named member still parses into that numeric enum value.
                if (allOrderExternalData.TryGetValue("AUTO_ORDER_STATUS", out var data) && !string.IsNullOrWhiteSpace(data))
                {
                    Enum.TryParse(data, out AutoOrderStatusTypes parsedAutoOrderStatus);
                    return parsedAutoOrderStatus;
                }
            }
            catch (Exception e)
            {
                log.Warn(e);
            }
            return AutoOrderStatusTypes.Undefined;
        }

        /// <summary>
        /// Reads the value stored under "RemovedItems" through ExternalDataConverter and
        /// deserializes it as a JSON list. Blank data, or any exception from reading or
        /// deserializing, gives a new empty list. JSON that is literally null deserializes to null
        /// and is returned as is.
        /// </summary>
        private List<ItemDto> TryGetRemovedItems(IReadOnlyDictionary<string, string> allOrderExternalData)
        {
            try
            {
                var items = ExternalDataConverter.FindChunkedValueFromExternalData(allOrderExternalData, "RemovedItems");
                if (!string.IsNullOrWhiteSpace(items))
                {
                    return JsonConvert.DeserializeObject<List<ItemDto>>(items);
                }
            }
            catch (Exception e)
            {
                log.Warn(e);
            }

            return new List<ItemDto>();
        }

        /// <summary>
        /// Follows the same scheme as TryGetRemovedItems, using the "RemovedCombos" key and combo
        /// DTOs.
        /// </summary>
        private List<OrderComboDto> TryGetRemovedCombos(IReadOnlyDictionary<string, string> allOrderExternalData)
        {
            try
            {
                var items = ExternalDataConverter.FindChunkedValueFromExternalData(allOrderExternalData, "RemovedCombos");
                if (!string.IsNullOrWhiteSpace(items))
                {
                    return JsonConvert.DeserializeObject<List<OrderComboDto>>(items);
                }
            }
            catch (Exception e)
            {
                log.Warn(e);
            }

            return new List<OrderComboDto>();
        }

        /// <summary>
        /// Unlike the removed-item readers, this returns null when loyalty data is absent or fails.
        /// The raw JSON is traced before deserialization, and an exception from either JSON parsing
        /// or promoMapper is logged as a warning.
        /// </summary>
        private OrderLoyaltyDataDto TryGetPromos(IReadOnlyDictionary<string, string> allOrderExternalData)
        {
            try
            {
                if (allOrderExternalData.TryGetValue("Brarovo.Front.Api.AdvPlugin.AdvData", out var data) &&
                !string.IsNullOrWhiteSpace(data))
                {
                    log.TraceArgument("AdvData", data);
                    return promoMapper.MapToDto(JsonConvert.DeserializeObject<PromosExternalDto>(data));
                }
            }
            catch (Exception e)
            {
                log.Warn(e);
            }

            return null;
        }
    }
}
