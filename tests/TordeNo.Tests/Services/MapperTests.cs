using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Host;
using Brarovo.Front.Api.Integration.Combo;
using Brarovo.Front.Api.Integration.Combo.Common;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Entities.Enums;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using Integration.AdvPlugin;
using Newtonsoft.Json;
using Xunit;
using static TordeNo.Tests.Services.TestHost;

namespace TordeNo.Tests.Services
{
    /// <summary>
    /// The mappers and the price, product and combo services, built as the plugin builds them.
    /// </summary>
    [Collection("Host")]
    public class MapperTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own services over the shared
        /// host.
        /// </summary>
        private readonly Brarovo.Front.Api.TordeNo.PluginServices services = new Brarovo.Front.Api.TordeNo.PluginServices(Settings(), Attached, Logger);

        /// <summary>
        /// Sizes are looked up by name among the sizes of the product's scale.
        /// </summary>
        private IProductSize Size(IProduct product, string name) => Attached.GetProductScaleSizes(product.Scale).Single(s => s.Name == name);

        [Fact]
        public void Order_is_mapped_with_its_items_payments_and_the_data_kept_on_it()
        {
            var host = Attached;
            var cashier = host.Login("1111");
            var fries = host.GetProductById(Fries);
            var edit = host.CreateEditSession();
            var stub = edit.CreateOrder();
            var guest = edit.AddOrderGuest("Гость", stub);
            edit.AddOrderProductItem(2, host.GetProductById(Burger), stub, guest, null);
            edit.AddOrderProductItem(1, fries, stub, guest, Size(fries, "Средний"));
            edit.AddPaymentItem(100, null, host.Data.PaymentTypes.Single(t => t.Name == "СБП"), stub);
            edit.AddPaymentItem(50, null, host.Data.PaymentTypes.Single(t => t.Name == "Сертификат"), stub);
            // The virtual cash sum "12" shows up below as a cash payment of 1200 with status New.
            edit.AddOrderExternalData("VirtualCashSum", new ExternalDataItem("12"), stub);
            edit.AddOrderExternalData("SaveTime", new ExternalDataItem("2024-05-01T10:00:00.0000000Z"), stub);
            edit.AddOrderExternalData("AUTO_ORDER_STATUS", new ExternalDataItem("Saved"), stub);
            var order = host.SubmitChanges(edit, cashier).Get(stub);

            // the removed items the plugin keeps in chunks, and a QR the adv plugin applies
            var removed = host.CreateEditSession();
            // Removed items are stored as JSON under the "RemovedItems" key through the same
            // chunking client.
            Assert.True(services.OrderExternalDataClient.Create(order, JsonConvert.SerializeObject(new[] { new ItemDto { Article = "1004" } }), "RemovedItems", removed));
            host.SubmitChanges(removed, cashier);
            Assert.True(new AdvService(Logger, "Неверный префикс", 5, "QR не подходит", "Ошибка").ScanQr(order.Id, "ADV-FRIES").Result);

            var dto = services.OrderMapService.Create(host.GetOrderById(order.Id));

            // Money in the DTO is in hundredths: the payments of 100 and 50 map to 10000 and 5000.
            Assert.Equal((order.Number, OrderStatusTypes.New, OrderTypes.TakeIn, 38000), (dto.OrderNumber, dto.Status, dto.OrderType, dto.Total));
            var burger = dto.Items[0];
            Assert.Equal(("1001", 11, 2, 30000, ""), (burger.Article, burger.FastCode, burger.Amount, burger.Cost, burger.Size));
            Assert.Equal("Маркировка", Assert.Single(burger.Properties).Id);
            // Each sauce keeps its default amount and price. Only 2000 is included by default.
            Assert.Equal(new[] { ("2000", 1, 0, 0), ("2001", 0, 0, 2000), ("2002", 0, 0, 2500) },
                burger.PartGroups.Single(g => g.Name == "Соусы").Parts.Select(p => (p.Article, p.DefaultAmount, p.Amount, p.Price)));
            Assert.Equal("Средний", dto.Items[1].Size);
            Assert.Empty(dto.PrintedItems);
            // SBP and certificate payments are not fiscalized yet, so they map with status Error.
            // The virtual cash sum is added last as New.
            Assert.Equal(new[] { (PaymentTypes.Sbp, 10000, InternalPaymentStatus.Error), (PaymentTypes.NonFiscalPayment, 5000, InternalPaymentStatus.Error), (PaymentTypes.Cash, 1200, InternalPaymentStatus.New) },
                dto.UnFiscalizedPayments.Select(p => (p.Type, p.Value, p.Status)));
            Assert.Equal("1004", Assert.Single(dto.RemovedItems).Article);
            var promo = Assert.Single(dto.LoyaltyData.OrderPromos);
            Assert.Equal(("ADV-FRIES", "1002", "Маленький", 10000), (promo.QrCode, promo.PromoGroups[0].PromoProducts[0].Number, promo.PromoGroups[0].PromoProducts[0].PromoSize.Current, promo.PromoCondition.MinSum));
            // SaveTime is read as UTC, and PosState is empty when nothing set it.
            Assert.Equal((new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc), AutoOrderStatusTypes.Saved, ""), (dto.SaveTime.Value, dto.AutoOrderStatus, dto.PosState));
        }

        [Fact]
        public void Order_external_data_is_kept_in_chunks_and_read_back_whole()
        {
            var host = Attached;
            var cashier = host.Login("1111");
            var edit = host.CreateEditSession();
            var stub = edit.CreateOrder();
            var order = host.SubmitChanges(edit, cashier).Get(stub);
            var client = services.OrderExternalDataClient;
            // 40000 characters do not fit into one external data entry, so they are split into
            // parts.
            var big = new string('x', 40000);

            edit = host.CreateEditSession();
            Assert.True(client.Update(order, big, "ReceiptData", edit));
            host.SubmitChanges(edit, cashier);
            order = host.GetOrderById(order.Id);

            // The first part starts with the total length and a space. 6 + 31994 = 32000
            // characters in that part.
            Assert.Equal("40000 " + new string('x', 31994), order.TryGetOrderExternalDataByKey("ReceiptData.part1"));
            Assert.Equal(big, client.Get(order, "ReceiptData"));
            // A key that was never written reads as null.
            Assert.Null(client.Get(order, "Missing"));
        }

        [Fact]
        public void Prices_come_per_size_and_category_and_combos_are_priced_by_the_combo_server()
        {
            var fries = Attached.GetProductById(Fries);
            var medium = services.PriceService.GetAllPriceData(fries, Size(fries, "Средний"));
            // The outsource price of medium fries is filled in but inactive. The happy hour price
            // 5000 is active.
            Assert.Equal((8000, true, 5000, true, 8000, false), (medium.DefaultPrice, medium.ActiveInDefault, medium.HappyHourPrice, medium.ActiveInHappy, medium.OutsourcePrice, medium.ActiveInOutsource));
            var burger = services.PriceService.GetAllPriceData(Attached.GetProductById(Burger));
            Assert.Equal((12000, true, false, 15000), (burger.OutsourcePrice, burger.ActiveInOutsource, burger.ActiveInHappy, burger.DeliveryPrice));

            var combo = services.ComboSpecificationProvider.FindComboSpecificationByCode("C1");
            var products = Attached.GetActiveProducts();
            // The combo price comes back as a decimal, 260. The combo data below holds it as
            // 26000.
            Assert.Equal(260m, services.PriceService.GetDefaultComboPrice(combo, "Средний", products));
            // a product the combo offers first is missing: no partial price
            Assert.Equal(-1m, services.PriceService.GetDefaultComboPrice(combo, "Средний", products.Where(p => p.Number != "1002").ToList()));
        }

        [Fact]
        public void Product_and_combo_data_is_built_from_the_menu_products()
        {
            // a size the host has disabled is left out, and so is a dish the host has taken out of the menu
            var disabled = Attached.Data.Products.Single(p => p.Id == Fries).DisabledSizes;
            var pie = Attached.Data.Products.Single(p => p.Number == "1004");
            var menu = pie.Menu;
            // The shared host data is changed only for CreateData and restored right after, since
            // the Host collection shares it.
            disabled.Add("Большой");
            pie.Menu = new Dictionary<string, List<string>>();
            var data = services.ProductWithComboDataProvider.CreateData();
            disabled.Remove("Большой");
            pie.Menu = menu;

            // the dish in no menu is left out; modifiers stay
            Assert.Equal(new[] { "1001", "1002", "1003", "2000", "2001", "2002" }, data.Products.Select(p => p.Number).OrderBy(n => n));
            var fries = data.Products.Single(p => p.Number == "1002");
            Assert.Equal(new[] { "Маленький", "Средний" }, fries.SizeWithPrices.Select(s => s.ProductSizeName));
            var burger = data.Products.Single(p => p.Number == "1001");
            // Fries take the parent fast code "2", and the burger carries the marking property.
            Assert.Equal(("2", InternalProductTypes.Dish, "Маркировка"), (fries.ParentFastCode, burger.ProductTypes, burger.Properties.Single().Id));
            Assert.Equal((1, 1), (burger.ModifiersData[0].Parts[0].DefaultAmount, burger.ModifiersData[0].Parts[0].Amount));
            Assert.Equal(InternalProductTypes.Modifier, data.Products.Single(p => p.Number == "2001").ProductTypes);

            var combo = Assert.Single(data.Combos);
            // Both combo sizes carry the price calculated by the combo server, in hundredths.
            Assert.Equal(new[] { ("Средний", 26000), ("Большой", 30000) }, combo.ComboSizeWithPrice.Select(s => (s.ComboSizeName, s.ExternalCalculatedPrice)));
            Assert.Equal(new[] { "2002" }, combo.VariableGroups[0].Products[0].ForbiddenModifiersCodes);
            Assert.Equal(13000, combo.VariableGroups[0].Products[0].SizeMap[0].Price);

            Assert.True(services.ProductWithComboDataProvider.TryGetProductId("1001", out var burgerId));
            Assert.Equal(Burger, burgerId);
            // The pie left out of the menu cannot be resolved by its number.
            Assert.False(services.ProductWithComboDataProvider.TryGetProductId("1004", out _));
        }

        [Fact]
        public void Combo_specifications_are_cached_and_an_empty_reply_keeps_the_cache()
        {
            // The first call fills the cache from the default combo server.
            services.ComboSpecificationProvider.GetAvailableCombos();
            InMemoryComboServer.Start("http://127.0.0.1:8093/", Array.Empty<ComboSpecification>());
            // This provider's server returns no combos at all.
            var emptyServer = new ComboSpecificationProvider(Logger, new ComboSpecificationClient("http://127.0.0.1:8093/", "1", "combo"));

            // An empty reply is passed through as the list. The lookups below are still answered
            // from the cache filled earlier, even though this provider is a different instance.
            Assert.Empty(emptyServer.GetAvailableCombos());
            Assert.Equal("Обед", emptyServer.FindComboSpecificationByCode("C1").Name);
            Assert.Equal("C1", emptyServer.FindComboBySourceActionId(Guid.Parse("00000000-0000-0000-0013-000000000001")).Code);
            Assert.Null(emptyServer.FindComboSpecificationByCode("C9"));
            // A blank code throws instead of returning null.
            Assert.Throws<ArgumentException>(() => emptyServer.FindComboSpecificationByCode(" "));
        }

        [Fact]
        public void Stop_list_is_mapped_and_an_entry_that_fails_is_left_out()
        {
            var fries = Attached.GetProductById(Fries);
            var stopList = new Dictionary<ProductAndSize, (decimal, DateTime?)>
            {
                [new ProductAndSize(fries, Size(fries, "Средний"))] = (0, null),
                [new ProductAndSize(new Product { Id = Guid.NewGuid(), Name = "Удалённый", Number = "9999" }, null)] = (0, null)
            };

            // The product the host does not know fails to map and is dropped. The rest of the list
            // is kept.
            var stopped = Assert.Single(services.StopListMapService.Create(stopList));

            Assert.Equal(("1002", "Средний"), (stopped.Product.Number, stopped.StopedProductSizeName));
        }

        [Fact]
        public void Past_order_without_payments_shows_its_write_off_and_main_dishes_only()
        {
            var host = Attached;
            var past = new PastOrder
            {
                Number = 7,
                CashRegister = host.Data.CashRegister,
                OrderType = host.Data.OrderTypes.Single(t => t.Name == "С собой"),
                Items = new[]
                {
                    new PastOrderItem { Product = host.GetProductById(Burger), Amount = 2, SumWithDiscounts = 240, IsMainDish = true },
                    new PastOrderItem { Product = host.GetProductById(Ketchup), Amount = 1, SumWithDiscounts = 20 }
                },
                Payments = Array.Empty<PastOrderPayment>(),
                PublicExternalData = new Dictionary<string, string> { ["WriteOffReason"] = "Питание сотрудников" }
            };

            var dto = services.PastOrderMapper.MapToDto(past);

            // With no payments the result sum is 0.
            Assert.Equal((OrderTypes.TakeOut, 1, 0m), (dto.OrderType, dto.CashRegisterNumber, dto.ResultSum));
            Assert.Equal(("Бургер", 2, 24000), (dto.Items.Single().Name, dto.Items[0].Amount, dto.Items[0].ResultSum));
            // The write-off reason becomes a single storned write-off payment.
            Assert.Equal(("Питание сотрудников", PaymentTypes.WriteOff, InternalPaymentStatus.Storned), (dto.Payments.Single().Name, dto.Payments[0].Type, dto.Payments[0].Status));
        }
    }
}
