using System;
using System.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Dto.Promo;
using Xunit;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// The loyalty (adv) plugin, the time recorder, the configuration manager, the order caches and the
    /// hung orders through the command processor.
    /// </summary>
    [Collection("Host")]
    public class ServiceCommandTests
    {
        /// <summary>
        /// The tips suggest the fries by this id, and GetProductInfo reads the burger by the other.
        /// </summary>
        private static readonly Guid Fries = Guid.Parse("00000000-0000-0000-0008-000000000002");
        private static readonly Guid Burger = Guid.Parse("00000000-0000-0000-0008-000000000001");

        [Fact]
        public void Loyalty_qr_codes_tips_and_points_are_applied_to_an_order()
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            var burger = t.Add(order, ("1001", 1, ""))[0];
            var tips = t.Ok<GetOrderTipsDto>($"GetOrderTips {order.Number} {order.Id}");
            // Before any QR code the suggestion is the fries.
            Assert.Equal((order.Number.ToString(), Fries), (tips.AutoNumber, tips.OrderTipSuggestion.ProductIds.Single()));

            t.Ok($"AddQR 1 {order.Id} ADV-FRIES", $"AddPromoProducts 1 {order.Id} ADV-FRIES - {burger}");
            // The applied promotion is recorded in the adv plugin's order data with the burger's
            // id.
            Assert.Contains(burger.ToString(), order.TryGetOrderExternalDataByKey("Brarovo.Front.Api.AdvPlugin.AdvData"));
            Assert.Equal("QR-код ADV-FRIES уже применён.", t.Error($"AddQR 1 {order.Id} ADV-FRIES"));
            Assert.Equal($"{InternalMessage.QrCodeLocalizedError} QR Code: XYZ", t.Error($"AddQR 1 {order.Id} XYZ"));
            // Once the QR code is applied, nothing is suggested.
            Assert.Empty(t.Ok<GetOrderTipsDto>($"GetOrderTips {order.Number} {order.Id}").OrderTipSuggestion.ProductIds);

            Assert.Equal("ok", t.Ok<ApplyLoyaltyPointsDto>($"ApplyLoyaltyPoints 1 {order.Id}").Code);
            Assert.Equal("ok", t.Ok<ApplyLoyaltyPointsDto>($"CancelApplyLoyaltyPoints 0 {order.Id}").Code);
            t.Ok($"DeleteQR 1 {order.Id} ADV-FRIES");
            Assert.Equal("QR-код ADV-FRIES не применён к заказу.", t.Error($"DeleteQR 1 {order.Id} ADV-FRIES"));
        }

        [Fact]
        public void Time_recorder_configuration_manager_caches_product_info_and_hung_orders()
        {
            using var t = new Terminal();
            t.Ok("TimeRecorder", "TimeRecorderUpdateEmployees", "TimeRecorderCountAttendances");
            t.Error("StartConfigUpdate"); // no configuration archive was downloaded
            // The failed update is reported to the configuration manager as Failed.
            Assert.Equal("Failed", t.Processor.ConfigManagerClient.Reports.Last().ReportType.ToString());
            t.Ok("CloseUiApplication");
            Assert.Equal("Сигнал завершения работы UI отправлен.", t.Processor.ConfigManagerClient.Reports.Last().Message);
            Assert.Equal("Говяжья котлета, булочка, соус", t.Ok<GetProductInfoCommandResult>($"GetProductInfo 1001 {Burger}").Description);
            Assert.Equal("Product not found", t.Error($"GetProductInfo 1001 {Guid.NewGuid()}"));

            var saved = t.NewOrder();
            // Marked saved, with the save time now, so it is listed in the saved cache.
            t.Ok($"SetOrderExternalData {saved.Number} {saved.Id} false AUTO_ORDER_STATUS Saved",
                $"SetOrderExternalData {saved.Number} {saved.Id} false SaveTime {DateTime.Now:O}");
            Assert.Contains(t.Ok<OrderDto[]>("GetCachedSavedOrders"), o => o.Id == saved.Id);
            Assert.Empty(t.Ok<OrderDto[]>("GetCachedMobileOrders"));
            Assert.Empty(t.Ok<OrderDto[]>("GetCancelledCachedMobileOrders"));

            var hung = t.NewOrder();
            var active = t.NewOrder();
            t.ManagerLogin();
            t.Ok("DeleteHungOrders");
            // The saved order is not deleted with the hung ones.
            Assert.Equal((OrderStatus.Deleted, OrderStatus.New, OrderStatus.New), (hung.Status, active.Status, saved.Status));
        }
    }
}
