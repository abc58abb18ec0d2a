using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.UI;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.DevToolsAndCaches
{
    [Collection("Host")]
    public class PluginsMenuTests
    {
        /// <summary>
        /// One answer line per prompt. The output is thrown away.
        /// </summary>
        private static TextViewManager Cashier(string answers) => new TextViewManager(new StringReader(answers), TextWriter.Null);

        [Fact]
        public void Plugin_adds_its_dev_tools_to_the_plugins_menu_and_removes_them_on_unload()
        {
            // The attached host is shared with other tests, so any state changed here is put back.
            var host = TestHost.Attached;
            var notifications = new List<string>();
            host.GetExternalNotificationSubscription("BatchTerminalStatusChangeNotification").Subscribe(notifications.Add);

            // Disposing the plugin must take away every button it added, as the assert after the
            // block shows.
            using (var plugin = new TordeNoPlugin())
            {
                Assert.Contains("TordeNo: DT Runner", host.PluginsMenuButtons);

                // "n" leaves the flag off and "y" turns it on, so the answer alone decides the
                // setting.
                host.PressPluginsMenuButton("TordeNo: Exceed cashReg shift.", Cashier("n\n"));
                Assert.False(plugin.Settings.DevParams.CashRegisterExceededStatusEnabled);
                host.PressPluginsMenuButton("TordeNo: Exceed cashReg shift.", Cashier("y\n"));
                Assert.True(plugin.Settings.DevParams.CashRegisterExceededStatusEnabled);

                // Confirming the runner publishes exactly one "Test!" on the subscribed
                // notification.
                host.PressPluginsMenuButton("TordeNo: DT Runner", Cashier("y\n"));
                Assert.Equal(new[] { "Test!" }, notifications);
            }

            Assert.Empty(host.PluginsMenuButtons);
        }

        [Fact]
        public void Order_creators_make_a_paid_mobile_order_and_hung_orders_on_the_host()
        {
            var host = TestHost.Attached;
            using var plugin = new TordeNoPlugin();
            var mobileOrders = plugin.CommandProcessorServices.OrderCaches.MobileOrders;
            // The new order is found as the one id missing from this snapshot.
            var before = mobileOrders.GetAllOrders().Select(o => o.Id).ToList();

            host.PressPluginsMenuButton("TordeNo: Create external mobile order.", Cashier("1001\n0\n"));
            var created = host.GetOrderById(mobileOrders.GetAllOrders().Select(o => o.Id).Except(before).Single());
            Assert.Equal(("MOP", "Автораздача", 150m), (created.OriginName, created.OrderType.Name, created.Payments.Single(p => p.Type.Name == "MOP").Sum));

            var screen = new StringWriter();
            var manager = host.Login("2222");
            // The current cafe session state is remembered so the finally block can restore it for
            // later tests on the shared host.
            var wasOpen = host.IsAllCafeSessionsOpen();
            if (wasOpen)
                host.CloseCafeSession(manager);
            try
            {
                var ordersBefore = host.GetOrders(true).Select(o => o.Id).ToList();
                // With the session closed the creator must refuse and create no order at all.
                host.PressPluginsMenuButton("HO: Создать зависшие заказы", new TextViewManager(new StringReader("1001\n"), screen));
                Assert.Contains("Не открыта кассовая смена", screen.ToString());
                Assert.Equal(ordersBefore, host.GetOrders(true).Select(o => o.Id));

                host.OpenCafeSession(manager);
                host.PressPluginsMenuButton("HO: Создать зависшие заказы", new TextViewManager(new StringReader("1001\n"), screen));
                Assert.Contains("Заказы успешно оплачены!", screen.ToString());
                var hung = host.GetOrders(true).Where(o => !ordersBefore.Contains(o.Id)).ToList();
                // Six hung orders are expected, two of them fiscalized before payment.
                Assert.Equal(6, hung.Count);
                Assert.Equal(2, hung.Count(o => o.IsFiscalizedBeforePayment));
            }
            finally
            {
                // The state is restored only if it changed, which avoids closing or opening an
                // already matching session.
                if (host.IsAllCafeSessionsOpen() != wasOpen)
                {
                    if (wasOpen)
                        host.OpenCafeSession(manager);
                    else
                        host.CloseCafeSession(manager);
                }
            }
        }
    }
}
