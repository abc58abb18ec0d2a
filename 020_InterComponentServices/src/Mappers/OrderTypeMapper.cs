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
            // A null order type or an untracked name both fall back to TakeIn after a warning,
            // so this method never fails on unknown input.
            if (orderType == null)
            {
                log.Warn("Order type was null.");
                return OrderTypes.TakeIn;
            }

            string orderTypeName = orderType.Name;

            // The configured InName maps to TakeIn and OutName maps to TakeOut. The order of
            // these checks decides the result when two configured names are equal.
            if (orderTypeName == trackableOrderTypes.InName)
                return OrderTypes.TakeIn;

            if (orderTypeName == trackableOrderTypes.OutName)
                return OrderTypes.TakeOut;

            if (orderTypeName == trackableOrderTypes.DeliveryByCourierName)
                return OrderTypes.DeliveryCourier;

            if (orderTypeName == trackableOrderTypes.DeliveryPickupName)
                return OrderTypes.DeliveryPickup;

            if (orderTypeName == trackableOrderTypes.AutoOrderName)
                return OrderTypes.AutoOrder;

            log.Warn("This: {@OrderTypeName} order type is not tracked by the system.", orderTypeName);

            return OrderTypes.TakeIn;
        }
    }
}
