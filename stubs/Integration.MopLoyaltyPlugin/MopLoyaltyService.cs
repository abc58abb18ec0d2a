// Stand-in for the loyalty plugin (Integration.MopLoyaltyPlugin), a plugin of the host that can't be had here.
// It keeps each order's QR codes, the items bound to them and the use of loyalty points in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.MopLoyaltyPlugin.RequestResponse;
using NLog;

namespace Integration.MopLoyaltyPlugin
{
    public class MopLoyaltyService
    {
        private readonly ILogger log;
        private readonly string qrCodeLocalizedError;
        private readonly string unexpectedErrorMessage;
        private readonly Dictionary<Guid, OrderState> orders = new Dictionary<Guid, OrderState>();
        private int lastAutoNumber;

        /// <summary>
        /// The same arguments as the plugin's client: the module id and the prefix of the plugin's QR
        /// errors are not needed here, the QR errors are the localized text as the client shows them.
        /// </summary>
        public MopLoyaltyService(ILogger log, string advPrefixError, int pluginModuleId, string qrCodeLocalizedError, string unexpectedErrorMessage)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.qrCodeLocalizedError = qrCodeLocalizedError ?? throw new ArgumentNullException(nameof(qrCodeLocalizedError));
            this.unexpectedErrorMessage = unexpectedErrorMessage ?? throw new ArgumentNullException(nameof(unexpectedErrorMessage));
        }

        /// <summary>
        /// Suggestions the service offers with every order (none unless added).
        /// </summary>
        public List<OrderTip> Tips { get; } = new List<OrderTip>();

        public MopLoyaltyResult ScanQr(Guid orderId, string qrCode)
        {
            lock (orders)
            {
                if (string.IsNullOrWhiteSpace(qrCode))
                    return Fail(unexpectedErrorMessage);
                var state = Get(orderId);
                if (state.Qrs.ContainsKey(qrCode))
                    return Fail($"{qrCodeLocalizedError} QR Code: {qrCode}");
                state.Qrs.Add(qrCode, new List<Guid>());
                return Ok();
            }
        }

        public MopLoyaltyResult AddItems(Guid orderId, string qrCode, Guid[] items)
        {
            lock (orders)
            {
                if (!Get(orderId).Qrs.TryGetValue(qrCode ?? string.Empty, out var boundItems))
                    return Fail($"{qrCodeLocalizedError} QR Code: {qrCode}");
                boundItems.AddRange(items.Except(boundItems));
                return Ok();
            }
        }

        public MopLoyaltyResult DeleteQr(Guid orderId, string qrCode)
        {
            lock (orders)
            {
                return Get(orderId).Qrs.Remove(qrCode ?? string.Empty) ? Ok() : Fail($"{qrCodeLocalizedError} QR Code: {qrCode}");
            }
        }

        public ApplyLoyaltyPointsResponse ApplyLoyaltyPoints(Guid orderId, bool useLoyaltyPoints)
        {
            lock (orders)
            {
                var state = Get(orderId);
                if (state.PointsApplied == useLoyaltyPoints)
                {
                    return new ApplyLoyaltyPointsResponse { Code = "error", Description = useLoyaltyPoints ? "Loyalty points are already applied." : "Loyalty points were not applied." };
                }
                state.PointsApplied = useLoyaltyPoints;
                log.Info("Loyalty points {0} for order {1}.", useLoyaltyPoints ? "applied" : "cancelled", orderId);
                return new ApplyLoyaltyPointsResponse { Code = "ok", Description = useLoyaltyPoints ? "Loyalty points applied." : "Loyalty points cancelled.", LoyaltyPointsUsed = useLoyaltyPoints ? 1 : 0 };
            }
        }

        public GetOrderTipsResponse GetOrderTips(Guid orderId)
        {
            lock (orders)
            {
                return new GetOrderTipsResponse { AutoNumber = Get(orderId).AutoNumber.ToString(), OrderTips = Tips.ToList() };
            }
        }

        /// <summary>
        /// The service numbers each order it first hears of.
        /// </summary>
        private OrderState Get(Guid orderId)
        {
            if (!orders.TryGetValue(orderId, out var state))
            {
                state = new OrderState { AutoNumber = ++lastAutoNumber };
                orders.Add(orderId, state);
            }
            return state;
        }

        private static MopLoyaltyResult Ok() => new MopLoyaltyResult { Result = true };

        private MopLoyaltyResult Fail(string error)
        {
            log.Info("Loyalty operation failed: {0}", error);
            return new MopLoyaltyResult { Result = false, ErrorMessage = error };
        }

        private sealed class OrderState
        {
            public int AutoNumber;
            public bool PointsApplied;
            public readonly Dictionary<string, List<Guid>> Qrs = new Dictionary<string, List<Guid>>();
        }
    }
}
