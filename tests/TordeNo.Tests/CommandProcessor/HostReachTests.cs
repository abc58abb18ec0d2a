using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.UI;
using InterComponentContracts.Dto;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// Mobile order locks, QR promotions, reports and the DevTools order creators reaching the host stand-in.
    /// </summary>
    [Collection("Host")]
    public class HostReachTests
    {
        [Fact]
        public void The_cash_number_is_the_terminal_number_and_the_mobile_order_lock_carries_it()
        {
            // The register is put back in finally so the other tests of the host collection find
            // it.
            var register = TestHost.Attached.Data.CashRegister;
            TestHost.Attached.Data.CashRegister = null; // GetInitialData's register check takes a PIN of no user here
            try
            {
                using var t = new Terminal();
                // With no register the cash number is the terminal number, 1.
                var cashNumber = t.Ok<GetInitialDataCommandResult>("GetInitialData").CashNumber;
                Assert.Equal("1", cashNumber);
                var order = t.NewOrder();
                // The lock value is the cash number and True joined by an underscore.
                t.Ok($"CreateEditSession {order.Number} {order.Id}", $"AddOrderExternalData {order.Number} {order.Id} MobileOrderCallLock {cashNumber}_True True", "StopEditSession False");
                Assert.Equal("1_True", order.TryGetOrderExternalDataByKey("MobileOrderCallLock"));
                t.Ok("UnregisterCashier"); // as the controller's chain expects to find the terminal
            }
            finally
            {
                TestHost.Attached.Data.CashRegister = register;
            }
        }

        [Fact]
        public void A_qr_promotion_sells_its_product_at_its_price_until_cancelled_and_each_change_is_raised()
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            var fries = t.Add(order, ("1001", 1, ""), ("1002", 1, "Маленький"))[1];
            var raised = new List<int>();
            // Only this order's changes are counted; each records the order's revision.
            using var subscription = t.Host.OrderChanged.Where(e => e.Entity.Id == order.Id).Subscribe(e => raised.Add(e.Entity.Revision));
            // Read afresh on each call, since the item's sum changes with the promotion.
            decimal Fries() => order.Items.OfType<IOrderProductItem>().Single(i => i.Id == fries).ResultSum;

            t.Ok($"AddQR 1 {order.Id} ADV-FRIES");
            Assert.Single(raised);
            t.Ok($"AddPromoProducts 1 {order.Id} ADV-FRIES 0 {fries}");
            // The promotion sells the fries at 0 and raises a second change.
            Assert.Equal((0m, 2), (Fries(), raised.Count));
            t.Ok($"DeleteQR 1 {order.Id} ADV-FRIES");
            // Cancelling brings back the small fries' 60 and raises a third change.
            Assert.Equal((60m, 3), (Fries(), raised.Count));
        }

        [Fact]
        public void Promo_products_the_adv_plugin_refuses_are_reported_as_an_error()
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            var fries = t.Add(order, ("1002", 1, "Маленький"))[0];
            // Without AddQR first the promo products are refused.
            Assert.Equal("QR-код ADV-FRIES не применён к заказу.", t.Error($"AddPromoProducts 1 {order.Id} ADV-FRIES 0 {fries}"));
            t.Ok($"DeleteLastOrder 0 {order.Id}");
        }

        [Fact]
        public void The_shift_report_button_names_a_known_report_and_an_unknown_one_is_refused_not_lost()
        {
            using var t = new Terminal();
            Assert.Contains("Кассовая смена", t.Ok("ReportMarkup 1"));
            // An unknown report number is refused with a message rather than an empty markup.
            Assert.Equal("Отчёт 7 не найден.", t.Error("ReportMarkup 7"));

            var settings = TestHost.Settings();
            // A fresh temporary directory, so only this test's file matches the pattern.
            settings.Common.ReportsPath = Directory.CreateTempSubdirectory().FullName;
            Assert.True(new BusinessLogicComponent.Reports(settings).SaveToFile("ОтчетСмены", "Кассовая смена"));
            Assert.Equal("Кассовая смена", File.ReadAllText(Directory.GetFiles(settings.Common.ReportsPath, "ОтчетСмены*.txt").Single()).Trim());
        }

        [Fact]
        public void Dev_tools_order_creators_take_the_size_and_price_the_host_sells()
        {
            var host = TestHost.Attached;
            using var plugin = new TordeNoPlugin();
            // The orders before the press, so the new order is the only one not listed here.
            var before = host.GetOrders(true).Select(o => o.Id).ToList();
            // The text view reads its answers from these lines instead of from a console.
            host.PressPluginsMenuButton("TordeNo: Create external mobile order.", new TextViewManager(new StringReader("1003\n0\n"), TextWriter.Null));
            var mobile = host.GetOrders(true).Single(o => !before.Contains(o.Id));
            // The order's sum and its single payment are both 70.
            Assert.Equal((70m, 70m), (mobile.ResultSum, mobile.Payments.Single().Sum));

            var manager = host.Login("2222");
            // The session is opened only if it was closed, and closed in finally only then, so the
            // host is left as found.
            var wasOpen = host.IsAllCafeSessionsOpen();
            if (!wasOpen)
                host.OpenCafeSession(manager);
            try
            {
                before = host.GetOrders(true).Select(o => o.Id).ToList();
                var screen = new StringWriter();
                host.PressPluginsMenuButton("HO: Создать зависшие заказы", new TextViewManager(new StringReader("1002\n"), screen));
                Assert.Contains("Заказы успешно оплачены!", screen.ToString());
                // Every item of the new orders is sold at the small size.
                Assert.All(host.GetOrders(true).Where(o => !before.Contains(o.Id)).SelectMany(o => o.Items.OfType<IOrderProductItem>()),
                    i => Assert.Equal("Маленький", i.Size.Name));
            }
            finally
            {
                if (!wasOpen)
                    host.CloseCafeSession(manager);
            }
        }
    }
}
