using System.Linq;
using System.Reflection;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.TordeNo.DevTools;
using Entities.Enums;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.Controller
{
    /// <summary>
    /// A mobile order called on a terminal with a cash register (it takes payment) and saved or cancelled
    /// there is let go, so the cashier can take the next one.
    /// </summary>
    [Collection("Host")]
    public class HandedOnOrderTests
    {
        [Fact]
        public void A_saved_mobile_order_leaves_its_screen_and_the_mobile_orders_open_again()
        {
            using var rig = new ChainRig(withCashRegister: true);
            var mobile = CallMobileOrder(rig);

            Assert.Equal(WindowState.Products, rig.Press("СохранМобЗак").WindowState);
            Assert.Equal("Saved", mobile.TryGetOrderExternalDataByKey("AUTO_ORDER_STATUS"));
            Assert.Equal(OrderState.Finished, rig.Harness.Controller.OrderNew.State);
            // The next press asks the host for the list again (empty here) rather than refusing an open order.
            Assert.Equal("Нет доступных мобильных заказов.", rig.Press("МобЗаказ").ErrorMsg);
        }

        [Fact]
        public void A_cancelled_mobile_order_leaves_its_screen_released()
        {
            using var rig = new ChainRig(withCashRegister: true);
            var mobile = CallMobileOrder(rig);
            Assert.NotNull(mobile.TryGetOrderExternalDataByKey("MobileOrderCallLock"));

            Assert.Equal(WindowState.Products, rig.Press("ОтменМобЗак").WindowState);
            Assert.Null(mobile.TryGetOrderExternalDataByKey("MobileOrderCallLock"));
            Assert.Equal(OrderState.Finished, rig.Harness.Controller.OrderNew.State);
        }

        /// <summary>A new mobile order of the host, chosen from the list and called to its save screen.</summary>
        private static IOrder CallMobileOrder(ChainRig rig)
        {
            rig.SendProducts();
            typeof(ExternalMobileOrderCreator).GetMethod("CreateExternalMobileOrder", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { rig.Host, "1003", false });
            var mobile = rig.Host.GetOrders(false).Where(o => o.OriginName == "MOP" && o.Status == OrderStatus.New).OrderBy(o => o.Number).Last();
            using var services = new PluginServices(TestHost.Settings(), rig.Host, TestHost.Logger);

            // The list as the mobile order cache would answer it (the rig's caches are empty), this order chosen and called.
            rig.Harness.Controller.MobileOrdersService.ProcessMobileOrdersResult(new[] { services.OrderMapService.Create(mobile) });
            rig.Harness.Controller.MobileOrdersService.SelectOrder(0);
            var view = rig.Press("МобЗакВыз");
            Assert.Equal((WindowState.Function, "ЭкранСохранМоб"), (view.WindowState, view.Screen));
            return mobile;
        }
    }
}
