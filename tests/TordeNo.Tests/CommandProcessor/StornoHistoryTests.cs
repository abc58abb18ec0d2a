using System;
using System.Linq;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using Xunit;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// Finding closed orders, refunding them (storno) and the order history through the command processor.
    /// </summary>
    [Collection("Host")]
    public class StornoHistoryTests
    {
        /// <summary>
        /// Two orders are paid, so a search by one number has to pick out just that order; Single()
        /// throws if both match.
        /// </summary>
        [Fact]
        public void Closed_order_is_found_its_cash_memo_printed_and_refunded_once_by_a_cashier_with_the_right()
        {
            using var t = new Terminal();
            t.Relogin("201"); // Петров may refund
            var order = t.NewOrder();
            var other = t.NewOrder();
            foreach (var paid in new[] { order, other })
            {
                t.Add(paid, ("1001", 1, ""));
                t.PayCash(paid);
            }

            var closed = t.Host.GetPastOrders(order.Number, null, null, false).Single();
            // The print and refund commands name a past order as "|number|close time" in
            // dd/MM/yyyy HH:mm:ss. The time is taken from the host's own record so it matches to
            // the second.
            var at = $"{order.Number}|{closed.CloseTime:dd/MM/yyyy HH:mm:ss}";

            Assert.Equal(order.Number, t.Ok<PastOrderDto[]>($"StornoFindOrdersByOrderNum {order.Number} false").Single().Number);
            Assert.Equal(order.Number, t.Ok<PastOrderDto[]>($"PrintChequeFindOrdersByOrderNum {order.Number} false").Single().Number);
            // An unknown number answers "false", not an empty array.
            Assert.Equal("false", t.Ok("StornoFindOrdersByOrderNum 999999 false"));
            // The count is taken before printing so the test can require exactly one new print.
            var printed = t.Host.Printed.Count;
            Assert.Equal("True", t.Ok($"PrintCashMemoChequeOrderProducts |{at}|False"));
            Assert.Equal(printed + 1, t.Host.Printed.Count);
            Assert.Contains(t.Ok<PastOrderDto[]>("OrdersHistory"), o => o.Number == order.Number);

            t.Ok($"StornoPastOrderRefundIsWriteOff |{at}|False");
            // One "1001" is 150, and the refund is tied to the past order's id.
            Assert.Equal((order.Id, 150m), (t.Host.Refunds.Last().OrderId, t.Host.Refunds.Last().Sum));
            // A second refund of the same order is refused, so the money goes back once.
            Assert.Equal(InternalMessage.OrderWasRefund, t.Error($"StornoPastOrderRefundIsWriteOff |{at}|False"));
            // A refunded order drops out of the history.
            Assert.DoesNotContain(t.Ok<PastOrderDto[]>("OrdersHistory"), o => o.Number == order.Number);

            // The rights check needs an order id that exists; the answer is the missing right.
            t.Relogin("101"); // Иванова may not
            Assert.Equal(InternalMessage.NoRightsForProductRefund, t.Error($"StornoCurrentOrderProducts {order.Id} false false"));
        }

        [Fact]
        public void Current_order_products_are_refunded_and_the_history_is_read_by_day_employee_and_terminal()
        {
            using var t = new Terminal();
            t.Relogin("201");
            var paid = t.NewOrder();
            t.Add(paid, ("1001", 2, ""));
            t.PayCash(paid);
            var refund = t.NewOrder();
            var burger = t.Add(refund, ("1001", 1, ""), ("1003", 1, "Средний"))[0];
            t.Ok($"CreateEditSession {refund.Number} {refund.Id}", $"AddGroupModifier 0 {refund.Id} - {burger} 2001 1 false", "StopEditSession");

            // the burger's own sum, its ketchup's and the cola's: each sold sum once
            t.Ok($"StornoCurrentOrderProducts {refund.Id} true false");
            // A refund of the current order's products has no past order id. Here 150 + 20 + 90 =
            // 260 is taken back in cash.
            Assert.Equal((null, 150m + 20 + 90, "Наличные"), (t.Host.Refunds.Last().OrderId, t.Host.Refunds.Last().Sum, t.Host.Refunds.Last().PaymentType.Name));
            // Cash refunds are checked against the drawer, and this one is more than it holds
            // after the first refund.
            Assert.Equal("В денежном ящике\nнедостаточно наличных", t.Error($"StornoCurrentOrderProducts {paid.Id} true false"));

            // The day is passed as yyyy-MM-dd.
            var byDay = t.Ok<PastOrderDto[]>($"GetPastOrdersByParams {DateTime.Now:yyyy-MM-dd} 1 0 1000000");
            Assert.Contains(byDay, o => o.Number == paid.Number);
            Assert.Contains(t.Ok<PastOrderDto[]>($"GetPastOrdersByParamsForPrint {DateTime.Now:yyyy-MM-dd} 1 0 1000000"), o => o.Number == paid.Number);
            // This terminal type has a cash register and cannot save orders, so the lookup is an
            // error.
            Assert.Equal("The terminal type: Counter_WithCashRegister does not support saving orders.", t.Error("FindLastSaveOrderOnTerminal"));
            var employee = t.Ok<EmployeeTabNumberResult>("EmployeeTabNumber 201");
            Assert.Equal(("Петров", "Менеджер"), (employee.Username, employee.Role));
            Assert.Equal("user_not_found:999", t.Error("EmployeeTabNumber 999"));
            // The refund order was opened after the paid one, so it is the last on the terminal.
            Assert.Equal(refund.Id, t.Ok<OrderDto>("FindLastOrderOnTerminal").Id);
            // The unpaid refund order is deleted so no open order is left on the shared host.
            t.Ok($"DeleteLastOrder 0 {refund.Id}");
        }

        [Fact]
        public void A_combo_is_refunded_by_product_at_what_was_paid_for_it()
        {
            using var t = new Terminal();
            t.Relogin("201");
            // Both orders are built by the same steps, so the refund mirrors exactly what was
            // paid.
            void Combo(Brarovo.Front.Api.Data.Orders.IOrder order)
            {
                var items = t.Add(order, ("1001", 1, ""), ("1002", 1, "Средний"), ("1003", 1, "Средний"));
                t.Ok($"CreateEditSession {order.Number} {order.Id}", $"AddGroupModifier 0 {order.Id} - {items[0]} 2001 1 false",
                    $"MakeCombo {order.Number} {order.Id} C1 1 Средний 0,0,{items[0]},null;1,1,{items[1]},Средний;2,2,{items[2]},Средний", "StopEditSession");
            }
            var paid = t.NewOrder();
            Combo(paid);
            t.PayCash(paid);
            var refund = t.NewOrder();
            Combo(refund);

            // the combo's price on its burger, nothing on its side and drink, and the ketchup: 260 + 20, not their list prices
            t.Ok($"StornoCurrentOrderProducts {refund.Id} true false");
            // Both are 280, the combo price plus the ketchup. The items' list prices would give
            // another sum.
            Assert.Equal((280m, 280m), (paid.Payments.Single().Sum, t.Host.Refunds.Last().Sum));
            t.Ok($"DeleteLastOrder 0 {refund.Id}");
        }
    }
}
