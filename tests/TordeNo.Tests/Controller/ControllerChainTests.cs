using Brarovo.Front.Api.TordeNo;
using Entities.Enums;
using InterComponentContracts.Datas;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.Controller
{
    /// <summary>
    /// The controller with the model, the mediator and the command processor over the host stand-in.
    /// </summary>
    [Collection("Host")]
    public class ControllerChainTests
    {
        [Fact]
        public void An_order_entered_at_the_controller_is_kept_by_the_host_and_saved_for_payment_at_its_total()
        {
            using var rig = new ChainRig();
            Assert.True(rig.Harness.Controller.CashTerminalData.IsCashierLogged);
            rig.SendProducts();

            var view = rig.Press("AddProduct 1003 0 Средний");
            Assert.Contains("КОЛА СР;90.00", view.ReceiptLines);
            var order = rig.HostOrder();
            Assert.Single(order.Items);
            Assert.Equal(90, order.ResultSum);

            // A counter without a cash register only takes the order to its total and hands it on.
            view = rig.Press("ИтогЗл");
            Assert.Equal((WindowState.Function, "ЭкранПередачи"), (view.WindowState, view.Screen));
            Assert.Equal("True", order.TryGetOrderExternalDataByKey("ORDER_TOTAL_SCREEN"));

            Assert.Equal(WindowState.Products, rig.Press("ПЕРЕДАЧА").WindowState);
            Assert.False(string.IsNullOrEmpty(order.TryGetOrderExternalDataByKey("SaveTime")));
            // Handed on, the order takes no more products; once the host has taken it on for payment (Saved) and
            // the Notifier hands on that change, it is finished here and the next product starts a new order.
            rig.Press("AddProduct 1003 0 Средний");
            Assert.Single(order.Items);
            Assert.Equal("Saved", order.TryGetOrderExternalDataByKey("AUTO_ORDER_STATUS"));
            using var services = new PluginServices(TestHost.Settings(), rig.Host, TestHost.Logger);
            rig.Harness.Give(new ControllerNotificationData { NotificationType = "OrderChanged", NotificationOrderData = services.OrderMapService.Create(order) });
            rig.Pump();
            Assert.Equal(OrderState.Finished, rig.Harness.Controller.OrderNew.State);
            rig.Press("AddProduct 1003 0 Средний");
            Assert.NotEqual(order.Id, rig.HostOrder().Id);
            Assert.Single(order.Items);
            rig.Press("УдалЗаказ");
        }
    
        [Fact]
        public void Deleting_the_order_and_closing_the_cashiers_shift_reach_the_host()
        {
            using var rig = new ChainRig();
            rig.SendProducts();
            rig.Press("AddProduct 1003 0 Средний");
            var order = rig.HostOrder();
            Assert.Single(order.Items);

            rig.Press("УдалЗаказ");
            Assert.Empty(order.Items);
            Assert.Equal(Brarovo.Front.Api.Data.Orders.OrderStatus.Deleted, order.Status);

            Assert.Equal(WindowState.Confirm, rig.Press("СнятКассир").WindowState);
            rig.Press("Да");
            Assert.False(rig.Harness.Controller.CashTerminalData.IsCashierLogged);
            Assert.False(rig.Cashier.IsCashierRegistered());
        }

        [Fact]
        public void A_promo_scanned_on_an_open_order_gives_the_fries_on_it_free()
        {
            using var rig = new ChainRig();
            using var services = new PluginServices(TestHost.Settings(), rig.Host, TestHost.Logger);
            rig.SendProducts();
            rig.Press("AddProduct 1001 0");
            rig.Press("AddProduct 2002 0");
            rig.Press("AddProduct 1002 0 Маленький");
            rig.Press("AddQRScan ADV-FRIES");
            var order = rig.HostOrder();

            // The promo comes with the order as the notifier hands on the host's change. It takes the fries already
            // on the order: its products are sent without an edit session, and their result carries no order.
            rig.Harness.Give(new ControllerNotificationData { NotificationType = "OrderChanged", NotificationOrderData = services.OrderMapService.Create(order) });
            rig.Pump();
            Assert.Equal(175, order.ResultSum);
            rig.Harness.Give(new ControllerNotificationData { NotificationType = "OrderChanged", NotificationOrderData = services.OrderMapService.Create(order) });
            Assert.Contains("КАРТОФЕЛЬ ФРИ МАЛ;0.00", rig.Pump().ReceiptLines);
            rig.Press("УдалЗаказ");
        }

        [Fact]
        public void The_hint_on_a_burger_fries_and_cola_entered_one_by_one_asks_no_size_change_and_goes_on_to_the_dessert()
        {
            using var rig = new ChainRig();
            rig.SendProducts();
            rig.Press("AddProduct 1001 0");
            rig.Press("AddProduct 1002 0 Средний");
            rig.Press("AddProduct 1003 0 Средний");
            // They make the middle combo as they are, so no size change is asked: the hint goes on to the dessert.
            var view = rig.Press("Подсказка");
            Assert.Equal((WindowState.Error, rig.Harness.Controller.Advices.ForthAdvice()), (view.WindowState, view.ErrorMsg));
            rig.Press("УдалЗаказ");
        }

        [Fact]
        public void The_kitchen_menu_opens_on_the_kitchens_the_kds_balancer_reports()
        {
            using var rig = new ChainRig();
            var view = rig.Press("МенюУпрКухн");
            Assert.Equal((WindowState.Function, "МенюУпрКухн"), (view.WindowState, view.Screen));
            Assert.True(rig.Harness.Controller.MultipleKitchenService.IsAllKitchenEnabled());
        }
    }
}
