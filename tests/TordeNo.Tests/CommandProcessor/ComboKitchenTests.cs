using System;
using System.Linq;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Kitchen;
using InterComponentContracts.Dto.Order;
using Xunit;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// Combos, sending items to the kitchen, printing, and the kitchen's terminals through the command processor.
    /// </summary>
    [Collection("Host")]
    public class ComboKitchenTests
    {
        /// <summary>
        /// The kitchen whose terminals the last test lists and switches; the same id is looked up
        /// among the kitchen statuses.
        /// </summary>
        private static readonly Guid Kitchen = Guid.Parse("00000000-0000-0000-0014-000000000001");

        [Fact]
        public void Combo_is_made_of_order_items_changed_and_deleted()
        {
            using var t = new Terminal();
            // C1 is the only combo offered, and MakeCombo below names it.
            Assert.Equal("C1", t.Ok<ComboDto[]>("GetAvailableCombo").Single().Code);
            var order = t.NewOrder();
            // The burger goes in with no size and the fries and cola at medium, the size the combo
            // is made at.
            var (burger, fries, cola) = (t.Add(order, ("1001", 1, ""))[0], t.Add(order, ("1002", 1, "Средний"))[0], t.Add(order, ("1003", 1, "Средний"))[0]);

            // Each semicolon-separated step names an order item and its size; the burger's is null
            // because it was added with none.
            t.Ok($"MakeCombo {order.Number} {order.Id} C1 1 Средний 0,0,{burger},null;1,1,{fries},Средний;2,2,{cola},Средний");
            var combo = order.Combos.Single();
            Assert.Equal(("Обед", 260m, "Средний"), (combo.Name, combo.Price, combo.Size.Name));
            Assert.Equal(new[] { burger, fries, cola }, combo.OrderRootItemsByGroups.Values);

            // The amount changes before the size, so the price read next is one large combo, 300,
            // and the order charges 2 × 300 = 600.
            t.Ok($"ChangeComboAmount 0 {order.Id} - {combo.Id} 2", $"ChangeCombo 0 {order.Id} - {combo.Id} Большой 0,0,{burger},null;1,1,{fries},Большой;2,2,{cola},Большой");
            // the combo server prices one combo; the order charges it for its amount
            Assert.Equal((2, 300m, "Большой", 600m), (combo.Amount, combo.Price, combo.Size.Name, order.ResultSum));
            // Zero is refused, so a combo leaves the order only by DeleteCombo.
            Assert.Contains("above zero", t.Error($"ChangeComboAmount 0 {order.Id} - {combo.Id} 0"));

            // DeleteCombo runs inside an edit session, and the removed combo's name is recorded
            // under RemovedCombos.
            t.Ok($"CreateEditSession {order.Number} {order.Id}", $"DeleteCombo 0 {order.Id} - {combo.Id}", "StopEditSession");
            Assert.Empty(order.Combos);
            Assert.Contains("Обед", t.Services.OrderExternalDataClient.Get(order, "RemovedCombos"));
        }

        [Fact]
        public void A_combo_step_left_out_of_a_change_keeps_its_item_at_its_size()
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            var (burger, fries, cola) = (t.Add(order, ("1001", 1, ""))[0], t.Add(order, ("1002", 1, "Средний"))[0], t.Add(order, ("1003", 1, "Средний"))[0]);
            t.Ok($"MakeCombo {order.Number} {order.Id} C1 1 Средний 0,0,{burger},null;1,1,{fries},Средний;2,2,{cola},Средний");
            var combo = order.Combos.Single();

            t.Ok($"ChangeCombo 0 {order.Id} - {combo.Id} Средний 0,0,{burger},null;1,1,{fries},Средний"); // no drink step: the cola stays
            // Without a drink step the combo keeps the medium price, 260, and its last group still
            // holds the cola.
            Assert.Equal((260m, cola), (combo.Price, combo.OrderRootItemsByGroups.Values.Last()));
            // The order is deleted so it does not stay open for the other tests sharing the host
            // collection.
            t.Host.DeleteOrder(order, t.Processor.CashierService.GetRegisteredCashierCredentials());
        }

        [Fact]
        public void Items_are_sent_to_the_kitchen_printed_items_removed_and_the_reports_printed()
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            // One item of three burgers and one medium fries.
            var items = t.Add(order, ("1001", 3, ""), ("1002", 1, "Средний"));

            // Printing the items also makes a kitchen order under the order's number.
            Assert.Equal(2, t.Ok<OrderDto>($"PrintOrderItems 1 {order.Id} - {items[0]},{items[1]} false").PrintedItems.Count);
            Assert.Equal(order.Number, t.Host.TryGetKitchenOrderByOrder(order).Number);
            // Printed items are not dropped from the order: after these commands two of them are
            // marked deleted.
            t.Ok($"DecreasePrintedOrderItemAmount 0 {order.Id} - {items[0]} 1 false", $"DeletePrintedOrderItems 0 {order.Id} - {items[1]}");
            Assert.Equal(1, ((IOrderProductItem)order.Items.First(i => i.Id == items[0])).Amount);
            Assert.Equal(2, order.Items.Count(i => i.Deleted));
            // A printed item's amount cannot be changed by the ordinary command, only by the
            // printed-item ones.
            Assert.Contains("is printed", t.Error($"ChangeOrderItemAmount 0 {order.Id} - {items[0]} 5 false"));

            // An empty kitchen order is refused while the order has items; the mobile order below
            // has none.
            Assert.Equal("The order contains one or more items", t.Error($"CreateEmptyKitchenOrder 0 {order.Id}"));
            var mobile = t.NewOrder();
            var session = t.Host.CreateEditSession();
            // The MOP origin is set through the host's edit session before the kitchen order is
            // made.
            session.ChangeOrderOriginName("MOP", mobile);
            t.Host.SubmitChanges(session, t.Processor.CashierService.GetRegisteredCashierCredentials());
            t.Ok($"CreateEmptyKitchenOrder 0 {mobile.Id}", $"SetKitchenOrderExternalData 0 {mobile.Id} true MINIORB_DATE_SHOWN {DateTime.Today:O}",
                $"SetKitchenOrderExternalData 0 {mobile.Id} true MINIORB_TIME 600");
            Assert.Equal(mobile.Id, t.Host.TryGetKitchenOrderByOrder(mobile).OrderId);
            Assert.Contains(t.Ok<ExpiredKitchenOrderDto[]>("GetExpiredKitchenOrders"), k => k.OrderNumber == mobile.Number);

            Assert.Contains("Кассовая смена", t.Ok("ReportMarkup CAFE_SESSION_SUMMARY_REPORT"));
            // Counted before printing, so exactly two more prints are expected.
            var printed = t.Host.Printed.Count;
            t.Ok("PrintReport CAFE_SESSION_SUMMARY_REPORT", "PrintCloseSessionCheck");
            Assert.Equal(printed + 2, t.Host.Printed.Count);
            // In this host the non-fiscal receipt fails with the retry message.
            Assert.Equal(InternalMessage.NonFiscalReceiptPrintFailedRetry, t.Error($"PrintNonFiscalReceipt 1 {order.Id}"));
            Assert.Equal(("Касса 01", 1), t.Ok<PointOfSale[]>("GetTerminalsWithCashRegister").Select(p => (p.Name, p.CashRegisterNumber)).Single());
        }

        [Fact]
        public void A_mobile_order_shown_since_yesterday_is_expired()
        {
            using var t = new Terminal();
            var mobile = t.NewOrder();
            var session = t.Host.CreateEditSession();
            session.ChangeOrderOriginName("MOP", mobile);
            t.Host.SubmitChanges(session, t.Processor.CashierService.GetRegisteredCashierCredentials());
            // Shown one second less than a day ago, with no MINIORB_TIME, the order is still
            // listed as expired.
            t.Ok($"CreateEmptyKitchenOrder 0 {mobile.Id}", $"SetKitchenOrderExternalData 0 {mobile.Id} true MINIORB_DATE_SHOWN {DateTime.Now.AddDays(-1).AddSeconds(1):O}");
            Assert.Contains(t.Ok<ExpiredKitchenOrderDto[]>("GetExpiredKitchenOrders"), k => k.OrderNumber == mobile.Number);
            // The order is deleted so later tests do not find it among the expired ones.
            t.Host.DeleteOrder(mobile, t.Processor.CashierService.GetRegisteredCashierCredentials());
        }

        [Fact]
        public void Kitchen_terminals_are_listed_switched_and_bumped()
        {
            using var t = new Terminal();
            var terminals = t.Ok<GetKitchenTerminalsResult>($"GetKitchenTerminals {Kitchen}").Terminals;
            Assert.Equal(new[] { "KVS1", "KVS2", "KVS3", "KVS4" }, terminals.Select(k => k.Code));
            // The kitchen starts active, so the switches below begin from a known state.
            Assert.True(t.Ok<GetKitchenStatusResult>("GetKitchenStatuses").Kitchens.First(k => k.Id == Kitchen).IsActive);
            // With its first terminal switched off the kitchen group reports inactive.
            var switched = t.Ok<SwitchTerminalResult>($"SwitchKitchen {Kitchen} false {terminals[0].Id}");
            Assert.False(switched.KitchenGroupIsActive);
            // Switched back on so later tests find the kitchen as it was.
            t.Ok($"SwitchKitchen {Kitchen} true {terminals[0].Id}");
            t.Ok("CallKdsBalancerPlugin TurnOn"); // the DT runner's terminals on, the others off
            Assert.Equal(new[] { "KVS3", "KVS4" }, t.Ok<BumpTerminalDto[]>("BumpTerminal МенюСбрВыбрТерм").Select(b => b.Code));
            // Turned off before the bumps below, which expect KVS1 first.
            t.Ok("CallKdsBalancerPlugin TurnOff");

            var bump = t.Ok<BumpTerminalDto[]>("BumpTerminal МенюСбрВыбрТерм").First();
            Assert.Equal("KVS1", bump.Code);
            // The terminal is chosen by the external operation the listing returned for it.
            t.Ok($"BumpTerminal МенюСбрУстТерм {bump.RegisteredExternalOperation}");
            t.Ok("BumpTerminal МенюСбрСбросВсе"); // the orders other tests sent to the kitchen
            var order = t.NewOrder();
            t.Ok($"PrintOrderItems 1 {order.Id} - {t.Add(order, ("1003", 1, "Средний"))[0]} false"); // the kitchen shows it on KVS1
            t.Ok("BumpTerminal МенюСбрСброс");
            Assert.Equal("Error", t.Error("BumpTerminal МенюСбрСброс")); // the screen is empty now
            // Once the screen is empty the load status reads 0.
            Assert.Equal("0", Newtonsoft.Json.JsonConvert.DeserializeObject<BumpLoadStepDto[]>(t.Ok("BumpTerminal МенюСбрСтатусЗагрузки"))[0].StepText);
            // An unknown action is refused with the action's name in the text.
            Assert.Equal("BumpTerminal Неизвестно unknown action", t.Error("BumpTerminal Неизвестно"));
        }
    }
}
