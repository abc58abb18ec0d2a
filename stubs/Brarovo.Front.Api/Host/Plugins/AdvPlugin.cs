// Stand-in for the host's adv (promotion QR) plugin: applies the QR codes of its promotions to orders
// and keeps what it applied on the order under "Brarovo.Front.Api.AdvPlugin.AdvData", as the plugin does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Brarovo.Front.Api.Host.Plugins
{
    public sealed class AdvPlugin
    {
        public const string Name = "Brarovo.Front.Api.AdvPlugin";
        public const string AdvDataKey = "Brarovo.Front.Api.AdvPlugin.AdvData";

        private readonly InMemoryHost host;
        private readonly Options options;
        private readonly object sync = new object();
        private readonly Dictionary<Guid, OrderPromos> applied = new Dictionary<Guid, OrderPromos>();
        private readonly Dictionary<Guid, decimal> menuPrices = new Dictionary<Guid, decimal>();

        public AdvPlugin(InMemoryHost host, Options options)
        {
            this.host = host;
            this.options = options ?? new Options();
            host.PublishOperation<string, string>(Name, "ScanQr", json => Handle<QrRequest>(json, (order, r) =>
            {
                if (!r.Qr.StartsWith(this.options.QrPrefix))
                    return Fail($"{this.options.PrefixError}: {r.Qr}");
                var promotion = this.options.Promotions.FirstOrDefault(p => p.Qr == r.Qr);
                if (promotion == null)
                    return Fail($"Нет акции по QR-коду {r.Qr}.");
                if (order.ResultSum < promotion.MinSum)
                    return Fail($"Сумма заказа меньше {promotion.MinSum:0.00}.");
                var promos = Promos(order.Id);
                if (promos.Applied.Any(p => p.Promotion.Qr == r.Qr))
                    return Fail($"QR-код {r.Qr} уже применён.");
                promos.Applied.Add(new AppliedPromo { Promotion = promotion });
                return Save(order.Id);
            }));
            host.PublishOperation<string, string>(Name, "AddItems", json => Handle<QrRequest>(json, (order, r) =>
            {
                var promo = Promos(order.Id).Applied.FirstOrDefault(p => p.Promotion.Qr == r.Qr);
                if (promo == null)
                    return Fail($"QR-код {r.Qr} не применён к заказу.");
                Price(order, promo, false);
                promo.OrderItems = r.OrderItems;
                Price(order, promo, true);
                return Save(order.Id);
            }));
            host.PublishOperation<string, string>(Name, "DeleteQr", json => Handle<QrRequest>(json, (order, r) =>
            {
                Promos(order.Id).Applied.Where(p => p.Promotion.Qr == r.Qr).ToList().ForEach(p => Price(order, p, false));
                return Promos(order.Id).Applied.RemoveAll(p => p.Promotion.Qr == r.Qr) == 0
                    ? Fail($"QR-код {r.Qr} не применён к заказу.")
                    : Save(order.Id);
            }));
            // Suggests the products of the promotions not yet applied to the order.
            host.PublishOperation<string, string>(Name, "GetOrderTips", json => Handle<QrRequest>(json, (order, r) => JsonSerializer.Serialize(new
            {
                AutoNumber = order.Number.ToString(),
                OrderTips = this.options.Promotions.Where(p => Promos(order.Id).Applied.All(a => a.Promotion != p))
                    .Select(p => new { ProductIds = p.Products.Select(x => Guid.Parse(x.ProductId)), TipMessage = p.LongDescription })
            })));
            host.PublishOperation<string, string>(Name, "ApplyLoyaltyPoints", json =>
            {
                var request = JsonSerializer.Deserialize<LoyaltyRequest>(json);
                var order = host.TryGetOrderById(request.orderId);
                if (order == null)
                    return JsonSerializer.Serialize(new { Code = "error", Description = $"No order {request.orderId}." });
                lock (sync)
                {
                    var promos = Promos(order.Id);
                    promos.LoyaltyPointsUsed = request.useLoyaltyPoints ? Math.Min(this.options.LoyaltyPointsBalance, (int)order.ResultSum) : 0;
                    Save(order.Id);
                    return JsonSerializer.Serialize(new { Code = "ok", Description = $"Loyalty points used: {promos.LoyaltyPointsUsed}", promos.LoyaltyPointsUsed });
                }
            });
        }

        private string Handle<T>(string json, Func<Data.Orders.IOrder, T, string> operation) where T : QrRequest
        {
            var request = JsonSerializer.Deserialize<T>(json);
            var order = host.TryGetOrderById(request.OrderId);
            if (order == null)
                return Fail($"Заказ {request.OrderId} не найден.");
            lock (sync) return operation(order, request);
        }

        /// <summary>
        /// The order items a promotion is given sell at its price; released, they sell at their price again.
        /// </summary>
        private void Price(Data.Orders.IOrder order, AppliedPromo promo, bool given)
        {
            foreach (var item in order.Items.OfType<OrderProductItem>().Where(i => promo.OrderItems.Any(x => Guid.TryParse(x, out var id) && id == i.Id)))
            {
                var product = promo.Promotion.Products.FirstOrDefault(p => Guid.Parse(p.ProductId) == item.Product.Id);
                if (product != null && given)
                {
                    menuPrices.TryAdd(item.Id, item.Price);
                    item.Price = product.Price;
                }
                else if (product != null && menuPrices.Remove(item.Id, out var price))
                    item.Price = price;
            }
        }

        private OrderPromos Promos(Guid orderId)
        {
            if (!applied.TryGetValue(orderId, out var promos))
                applied[orderId] = promos = new OrderPromos();
            return promos;
        }

        private string Save(Guid orderId)
        {
            var promos = applied[orderId];
            host.SetOrderExternalData(orderId, AdvDataKey, JsonSerializer.Serialize(new
            {
                Data = promos.Applied.Select(p => new
                {
                    p.Promotion.Earn,
                    p.Promotion.Qr,
                    p.OrderItems,
                    Promotion = new
                    {
                        Languages = new { Language = new { p.Promotion.Name, p.Promotion.ShortDescription, p.Promotion.LongDescription } },
                        Conditions = new { SaleAmount = new { Minimum = p.Promotion.MinSum } }
                    },
                    Products = p.Promotion.Products
                }),
                LoyaltyPointsBalance = options.LoyaltyPointsBalance - (promos.LoyaltyPointsUsed ?? 0),
                CanBurnLoyaltyPoints = options.LoyaltyPointsBalance > 0,
                promos.LoyaltyPointsUsed,
                LoyaltyPointsDescription = $"Баланс: {options.LoyaltyPointsBalance}"
            }));
            return JsonSerializer.Serialize(new { Success = true, Error = string.Empty });
        }

        private static string Fail(string error) => JsonSerializer.Serialize(new { Success = false, Error = error });

        public sealed class Options
        {
            public string QrPrefix { get; set; } = string.Empty;

            public string PrefixError { get; set; } = string.Empty;

            public int LoyaltyPointsBalance { get; set; }

            public List<Promotion> Promotions { get; set; } = new List<Promotion>();
        }

        public sealed class Promotion
        {
            public string Qr { get; set; }

            public string Name { get; set; }

            public string ShortDescription { get; set; }

            public string LongDescription { get; set; }

            public bool Earn { get; set; }

            public decimal MinSum { get; set; }

            public List<PromotionProduct> Products { get; set; } = new List<PromotionProduct>();
        }

        public sealed class PromotionProduct
        {
            public string ProductId { get; set; }

            public string SizeId { get; set; }

            public int Price { get; set; }
        }

        private sealed class AppliedPromo
        {
            public Promotion Promotion { get; init; }

            public string[] OrderItems { get; set; } = Array.Empty<string>();
        }

        private sealed class OrderPromos
        {
            public List<AppliedPromo> Applied { get; } = new List<AppliedPromo>();

            public int? LoyaltyPointsUsed { get; set; }
        }

        private class QrRequest
        {
            public Guid OrderId { get; set; }

            public string Qr { get; set; } = string.Empty;

            public string[] OrderItems { get; set; } = Array.Empty<string>();
        }

        private sealed class LoyaltyRequest
        {
            public Guid orderId { get; set; }

            public bool useLoyaltyPoints { get; set; }
        }
    }
}
