using System;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace InterComponentServices.Mappers
{
    public class OrderTypeMapper : IOrderTypeMapper
    {
        private readonly ILogger log;
        private readonly OrderTypeNames trackableOrderTypes;

        public OrderTypeMapper(ILogger log, OrderTypeNames trackableOrderTypes)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.trackableOrderTypes =
                trackableOrderTypes ?? throw new ArgumentNullException(nameof(trackableOrderTypes));
        }

        /// <summary>
        /// Classifies an order type by an exact, case-sensitive match against the configured names;
        /// the first match wins.
        /// </summary>
        public OrderTypes MapToDto(IOrderType orderType)
        {
            // A null order type or an untracked name both fall back to HallOrder after a warning,
            // so this method never fails on unknown input.
            if (orderType == null)
            {
                log.Warn("Order type was null.");
                return OrderTypes.HallOrder;
            }

            string orderTypeName = orderType.Name;

            // The configured InName maps to Takeaway and OutName maps to Delivery. The order of
            // these checks decides the result when two configured names are equal.
            if (orderTypeName == trackableOrderTypes.InName)
                return OrderTypes.Takeaway;

            if (orderTypeName == trackableOrderTypes.OutName)
                return OrderTypes.Delivery;

            if (orderTypeName == trackableOrderTypes.DeliveryByCourierName)
                return OrderTypes.DeliveryByClient;

            if (orderTypeName == trackableOrderTypes.DeliveryPickupName)
                return OrderTypes.DeliveryPickup;

            if (orderTypeName == trackableOrderTypes.AutoOrderName)
                return OrderTypes.Subscription;

            log.Warn("This: {@OrderTypeName} order type is not tracked by the system.", orderTypeName);

            return OrderTypes.HallOrder;
        }
    }
}
