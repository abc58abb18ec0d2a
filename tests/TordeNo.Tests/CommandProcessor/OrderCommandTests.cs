using System;
using System.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Host;
using InterComponentContracts.Dto.Order;
using Xunit;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// Orders and their items, modifiers and data through the command processor, as the model sends the commands.
    /// </summary>
    [Collection("Host")]
    public class OrderCommandTests
    {
        [Fact]
        public void Order_is_created_and_its_items_and_modifiers_are_edited_in_one_edit_session()
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            // A new order sits at a table of the Зал section with origin Counter.
            Assert.Equal("Зал", order.Tables.Single().RestaurantSection.Name);
            Assert.Equal("Counter", order.OriginName);

            var (burger, fries) = (t.Add(order, ("1001", 2, "")), t.Add(order, ("1002", 1, "Маленький")));
            var item = (OrderProductItem)order.Items.First(i => i.Id == burger[0]);
            Assert.Equal("Соусы=0/0/1;-", item.Comment.Comment);
            Assert.Equal(2, item.AssignedModifiers.Single().Amount); // the default "without sauce" on each burger
            // Two burgers at 150 and small fries at 60: 300 + 60 = 360; the default modifier adds
            // nothing.
            Assert.Equal(2 * 150 + 60, order.ResultSum);

            // The commands apply to one edit session that StopEditSession stores.
            var dto = t.Ok<OrderDto>($"CreateEditSession {order.Number} {order.Id}",
                $"ChangeOrderItemAmount 0 {order.Id} - {burger[0]} 3 false",
                $"ChangeOrderItemSize 0 {order.Id} - {fries[0]} Средний false",
                $"ChangeOrderItemComment 0 {order.Id} - {fries[0]} без соли",
                $"AddGroupModifier 0 {order.Id} - {burger[0]} 2002 1 false",
                $"RemoveModifier 0 {order.Id} - {burger[0]} 2000 1",
                "StopEditSession");

            Assert.Equal(order.Id, dto.Id);
            Assert.Equal(3, item.Amount);
            // Removing 2000 leaves only the added sauce.
            Assert.Equal(new[] { "Сырный соус" }, item.AssignedModifiers.Select(m => m.Product.Name));
            Assert.Equal("Средний", ((IOrderProductItem)order.Items.First(i => i.Id == fries[0])).Size.Name);
            // Three burgers at 150, one cheese sauce per burger at 25 and medium fries at 80: 450
            // + 75 + 80 = 605.
            Assert.Equal(3 * 150 + 3 * 25 + 80, order.ResultSum);

            // A modifier over its maximum stops the list; nothing of the session is stored.
            Assert.Contains("Max modifier amount", t.Error($"CreateEditSession {order.Number} {order.Id}",
                $"ChangeOrderItemAmount 0 {order.Id} - {burger[0]} 1 false",
                $"AddGroupModifier 0 {order.Id} - {burger[0]} 2002 1 false", "StopEditSession"));
            // Still 3, not 1: the failed session's amount change was not kept.
            Assert.Equal(3, item.Amount);

            t.Ok($"CreateEditSession {order.Number} {order.Id}", $"DeleteProduct 0 {order.Id} - {fries[0]}", "StopEditSession");
            Assert.DoesNotContain(order.Items, i => i.Id == fries[0]);
            // The deleted item's id is recorded under RemovedItems.
            Assert.Contains(fries[0].ToString(), t.Services.OrderExternalDataClient.Get(order, "RemovedItems"));
        }

        [Fact]
        public void Order_data_type_tables_group_discount_are_changed_and_the_order_is_deleted_or_force_closed()
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            var fries = t.Add(order, ("1002", 1, "Средний"))[0];
            var id = order.Id;

            t.Ok($"ChangeOrderComment 0 {id} к окну", $"ChangeOrderType 0 {id} С собой", $"ChangeCookingPriority 0 {id} 5 true",
                $"SetOrderExternalData 0 {id} true ЦВЕТ синий лоток", $"AddOrderExternalData 0 {id} ТЕСТ 1 false", $"SetOrderPriceCategory {id} Обед 1");
            Assert.Equal(("к окну", "С собой", 5, "Обед"), (order.Comment, order.OrderType.Name, order.CookingPriority, order.PriceCategory.Name));
            Assert.Equal("синий лоток", order.TryGetOrderExternalDataByKey("ЦВЕТ"));
            // AddOrderExternalData does not overwrite an existing key; the error names the value
            // it holds.
            Assert.Contains("contains data: 1", t.Error($"AddOrderExternalData 0 {id} ТЕСТ 2 false"));
            t.Ok($"DeleteOrderExternalData 0 {id} ЦВЕТ");
            Assert.Null(order.TryGetOrderExternalDataByKey("ЦВЕТ"));

            t.Ok($"AddLocator 0 {id} 2");
            Assert.Equal(("Локатор", 2), (order.Tables.Single().RestaurantSection.Name, order.Tables.Single().Number));
            // A second locator is refused while one is bound.
            Assert.Equal("Tables was bind to this order previously", t.Error($"AddLocator 0 {id} 2"));
            t.Ok($"DeleteLocator 0 {id}");
            // Deleting the locator puts the order back at its hall table.
            Assert.Equal("Зал", order.Tables.Single().RestaurantSection.Name);

            var parent = t.NewOrder();
            t.Ok($"MarkOrderAsAdditional {order.Number} {id} {parent.Number} {parent.Id}");
            Assert.Equal(parent.Id, order.GroupOrderId);
            Assert.Equal("True", t.Ok($"CheckIfMultiOrderAllowed {parent.Id}"));

            // Happy hours: the medium fries cost 50 instead of 80.
            var sum = order.ResultSum;
            t.Ok($"AddOrUpdateOrderItemDiscount 0 {id} - {fries} 1");
            // The discount is 80 − 50 = 30, all on the fries item.
            Assert.Equal(sum - 30, order.ResultSum);
            Assert.Equal(30, order.AppliedDiscounts.Single().DiscountSumByOrderItemId[fries]);

            // The parent is returned because it was created after the order.
            Assert.Equal(parent.Id, t.Ok<OrderDto>("GetLastOrder").Id); // the terminal's last created order
            t.Ok($"DeleteLastOrder 0 {id}");
            Assert.Equal(OrderStatus.Deleted, order.Status);
            t.Ok($"ForceCloseOrder 0 {parent.Id}");
            Assert.Equal("True", parent.TryGetOrderExternalDataByKey("IsOrderForceFinishedFlag"));
            // With one order deleted and the other force-closed, no active order is left.
            Assert.Equal("Could not found last active order.", t.Error("GetLastOrder"));
        }
    }
}
