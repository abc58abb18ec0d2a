using System.Linq;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Host;
using Brarovo.Front.Api.TordeNo.Common;
using InterComponentContracts.Dto.Order;
using Xunit;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// The manager's stop list and delivery orders through the command processor.
    /// </summary>
    [Collection("Host")]
    public class StopListDeliveryTests
    {
        [Fact]
        public void Products_put_on_the_stop_list_are_not_sold_until_taken_off()
        {
            using var t = new Terminal();
            t.ManagerLogin();
            var order = t.NewOrder();
            // Each pair is a product number and a size; null stops a product with no size.
            t.Ok("AddProductToStopList 1001,null;1002,Маленький");
            Assert.Equal(0m, t.Host.GetStopListProductsRemainingAmounts().Single(p => p.Key.Product.Number == "1001").Value.balance);
            Assert.Equal(InternalMessage.ProductInStopListSaleImpossible,
                t.Error($"CreateEditSession {order.Number} {order.Id}", $"AddProduct {order.Number} {order.Id} {System.Guid.NewGuid()} 1001 1 - false", "StopEditSession"));
            // Only the small fries are stopped, so the medium ones still sell.
            t.Add(order, ("1002", 1, "Средний")); // another size of the fries is sold

            // The same list takes both products off.
            t.Ok("RemoveProductFromStopList 1001,null;1002,Маленький");
            t.Add(order, ("1001", 1, ""));
            Assert.Equal(2, order.Items.Count);
            // An unknown product number is refused.
            Assert.Equal("AddProductToStopList Error", t.Error("AddProductToStopList 9999,null"));
        }

        [Fact]
        public void Delivery_is_created_given_an_operator_and_paid_or_cancelled()
        {
            using var t = new Terminal();
            var dto = t.Ok<OrderDto>("CreateDeliveryOrder");
            var delivery = (DeliveryOrder)t.Host.GetDeliveryOrderById(dto.Id);
            // A new delivery has a single item, product 0, at the delivery price category.
            Assert.Equal(("Доставка", "0", "Самовывоз"), (delivery.PriceCategory.Name, ((IOrderProductItem)delivery.Items.Single()).Product.Number, delivery.OrderType.Name));

            t.Ok($"SetDeliveryOperator {delivery.Number} {delivery.Id} ДостСлужбаКурьер", $"ChangeDeliveryComment 0 {delivery.Id} домофон",
                $"ChangeDeliveryOrderExternalNumber 0 {delivery.Id} D000042");
            Assert.Equal(("Доставка", "домофон", "D000042"), (delivery.OriginName, delivery.DeliveryComment, delivery.ExternalNumber));
            // Paid through the operator, the payment is processed externally; the order closes
            // only with PayExternalOrder.
            t.Ok($"PayDeliveryOrder {delivery.Number} {delivery.Id} ДостСлужбаКурьер");
            Assert.True(delivery.Payments.Single().IsProcessedExternally);
            t.Ok($"PayExternalOrder {delivery.Number} {delivery.Id}");
            Assert.Equal(OrderStatus.Closed, delivery.Status);

            var cancelled = (DeliveryOrder)t.Host.GetDeliveryOrderById(t.Ok<OrderDto>("CreateDeliveryOrder").Id);
            t.Ok($"CancelNewDelivery 0 {cancelled.Id}");
            // Cancelling a new delivery also deletes its order.
            Assert.Equal((DeliveryStatus.Cancelled, OrderStatus.Deleted), (cancelled.DeliveryStatus, cancelled.Status));
            // A cancelled delivery cannot be cancelled again.
            Assert.Contains("cannot be changed", t.Error($"CancelNewDelivery 0 {cancelled.Id}"));
        }
    }
}
