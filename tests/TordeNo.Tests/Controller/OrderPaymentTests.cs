using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Host.Plugins;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using BusinessLogicComponent.Controller.ControllerCommands;
using Entities.Enums;
using InterComponentContracts.Datas;
using InterComponentContracts.Dto;
using TordeNo.Tests.CommandProcessor;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.Controller
{
    /// <summary>
    /// Order entry and payment: the sauce choice on the host's data, the payment screen of each working
    /// mode at the total, the tender buttons at the total, and the order states around the total.
    /// </summary>
    [Collection("Host")]
    public class OrderPaymentTests
    {
        [Fact]
        public void A_burgers_sauce_is_chosen_or_left_out_on_the_choice_panel()
        {
            using var rig = new ChainRig();
            rig.SendProducts();

            // A burger opens the sauce choice with its three options.
            var view = rig.Press("AddProduct 1001 0");
            Assert.Equal(("Выбор", "Без соуса,Кетчуп,Сырный соус"), (view.AdditionalScreen, view.ChooseNames));
            // "Без соуса" holds the burger's sauce place until a sauce takes it.
            var burger = (IOrderProductItem)rig.HostOrder().Items.Single();
            Assert.Equal("Без соуса", burger.AssignedModifiers.Single().Product.Name);

            // Choosing cheese sauce replaces the burger's "Без соуса" modifier.
            view = rig.Press("AddProduct 2002 0");
            Assert.Contains("СЫРНЫЙ СОУС;25.00", view.ReceiptLines);
            burger = (IOrderProductItem)rig.HostOrder().Items.Single();
            Assert.Equal("Сырный соус", burger.AssignedModifiers.Single().Product.Name);

            rig.Press("AddProduct 1001 0");
            // Choosing "Без соуса" also closes the choice panel.
            view = rig.Press("AddProduct 2000 0");
            Assert.Contains("БЕЗ СОУСА", view.ReceiptLines);
            Assert.NotEqual("Выбор", view.AdditionalScreen);
            // The order is deleted so no open order stays on the shared host.
            rig.Press("УдалЗаказ");
        }

        [Fact]
        public void A_plain_product_entered_twice_after_the_kitchen_has_the_order_is_one_line_of_two()
        {
            using var rig = new ChainRig(withCashRegister: true);
            rig.SendProducts();
            rig.Press("AddProduct 1001 0");
            rig.Press("AddProduct 2002 0");
            // At the total the kitchen gets the burger with its sauce: its line is printed.
            rig.Press("ИтогЗл");
            // Back from the total returns to sales with the kitchen print already done.
            rig.Press("Назад");
            rig.Press("AddProduct 1003 0 Средний");
            var view = rig.Press("AddProduct 1003 0 Средний");
            // The two medium colas share one line: 2 × 90 = 180.
            Assert.Contains("2;КОЛА СР;180.00", view.ReceiptLines);
            rig.Press("УдалЗаказ");
        }

        [Theory]
        [InlineData(CashWorkingModes.Normal, WindowState.Tender, "Фискализация")]
        [InlineData(CashWorkingModes.NonFiscalPayment, WindowState.NonFiscalPaymentConfirmation, null)]
        [InlineData(CashWorkingModes.WriteOff, WindowState.WriteOffFinishYesNo, null)]
        [InlineData(CashWorkingModes.EmployeeFood, WindowState.EmployeeTabNumber, null)]
        public void The_total_opens_the_payment_screen_of_the_working_mode(CashWorkingModes mode, WindowState state, string tender)
        {
            var harness = ControllerJobTests.Start("sales");
            // The mode and the prepared state are set directly, so the total is reached without
            // the model.
            harness.Controller.CashWorkingMode = mode;
            harness.Controller.OrderNew.State = OrderState.PrepareSubTotal;
            harness.Controller.SetTotalStateAfterPrepare();

            Assert.Equal(state, harness.Controller.WindowState);
            Assert.Equal(OrderState.SubTotal, harness.Controller.OrderNew.State);
            if (tender != null)
            {
                // the tender screen the controller opens is one the shipped screens hold
                Assert.Equal(tender, harness.Controller.Screen);
                // The screen name has to exist as a tender element in the screen system file.
                Assert.Contains(XElement.Load(ConfigurationHelper.GetScreenSystemFileFullPath()).Elements("tender"), t => (string)t.Attribute("name") == tender);
            }
        }

        [Theory]
        [InlineData(CashWorkingModes.NonFiscalPayment)]
        [InlineData(CashWorkingModes.EmployeeFood)]
        [InlineData(CashWorkingModes.WriteOff)]
        public void A_non_fiscal_payment_employee_meal_or_write_off_cancelled_at_the_total_takes_the_order_back_to_sales(CashWorkingModes mode)
        {
            var harness = ControllerJobTests.Start("sales");
            harness.Controller.CashWorkingMode = mode;
            harness.Controller.OrderNew.State = OrderState.PrepareSubTotal;
            harness.Controller.SetTotalStateAfterPrepare();
            // The total screen is taken so the press below is checked alone.
            harness.Take<ViewData>();

            harness.Press("Назад");
            Assert.Equal(OrderState.Sales, harness.Controller.OrderNew.State);
            // Going back tells the model the order has left the total screen.
            Assert.Contains("ORDER_TOTAL_SCREEN", harness.Call());
        }

        [Theory]
        [InlineData("AddWriteOffTender 1 {0} Порча&продукции", "Порча продукции")]
        [InlineData("AddNonFiscalTender 1 {0} Сертификат", "Сертификат")]
        public void A_write_off_or_a_non_fiscal_payment_stays_on_the_receipt_at_the_sum_the_host_holds(string pay, string payment)
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            t.Add(order, ("1001", 1, ""));
            // {0} takes the order id.
            t.Ok(string.Format(pay, order.Id));
            var harness = ControllerJobTests.Start("total");
            // The reason is set on the controller so the receipt can name the payment.
            harness.Controller.OrderNew.WriteOffReason = payment;

            // the paid order comes back as the Notifier hands on the host's change (here as the harness's order 7)
            harness.Give(new ControllerNotificationData { NotificationType = "OrderChanged", NotificationOrderData = t.Services.OrderMapService.Create(order) with { OrderNumber = 7, Revision = 9 } });
            // One "1001" is 150 on the host.
            Assert.Contains($"{payment};150.00", harness.Take<ViewData>().ReceiptLines);
        }

        [Theory]
        [InlineData("PrintFiscalReceipt Cash", "PrintFiscalReceipt 7 ")]
        [InlineData("PrintFiscalReceipt Card", "PrintFiscalReceipt 7 ")]
        [InlineData("PrintFiscalReceipt Sbp", "PrintFiscalReceipt 7 ")]
        public void A_tender_at_the_total_fiscalizes_the_order_first(string press, string call)
        {
            var harness = ControllerJobTests.Start("total");
            Assert.Equal(OrderState.SubTotal, harness.Controller.OrderNew.State);
            harness.Press(press);
            // Every tender type asks for the fiscal receipt before any payment.
            Assert.StartsWith(call, harness.Call());
        }

        [Fact]
        public void A_card_payment_the_bank_cancels_leaves_the_order_at_its_total_to_pay_again()
        {
            var harness = ControllerJobTests.Start("total");
            harness.Press("AddTenderCard 15000");
            Assert.StartsWith("AddTenderCard 7 ", harness.Call());
            // An error with no result type is how the bank's cancel comes back here.
            var view = harness.Answer(XmlSerializerHelper.Serialize(new CommandResult("AddTenderCard") { ErrorMessage = "Операция отменена" }));
            Assert.Equal(WindowState.Confirm, view.WindowState);
            Assert.Equal((OrderState.SubTotal, 0), (harness.Controller.OrderNew.State, harness.Controller.OrderNew.CardPaid));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(10000)]
        public void Going_back_from_the_cash_screen_leaves_the_order_at_its_total_without_the_cash_taken_to_pay_again(int cash)
        {
            using var rig = new ChainRig(withCashRegister: true);
            // A separate PluginServices on the same host maps the host order into its notification
            // form.
            using var services = new PluginServices(TestHost.Settings(), rig.Host, TestHost.Logger);
            rig.SendProducts();
            rig.Press("AddProduct 1004 0");
            rig.Press("AddProduct 1003 0 Средний");
            rig.Press("ИтогЗл");
            Assert.Equal("Наличные", rig.Press("PrintFiscalReceipt Cash").Screen);
            // the printed cheque comes back as the Notifier hands on the host's change
            rig.Harness.Give(new ControllerNotificationData { NotificationType = "OrderChanged", NotificationOrderData = services.OrderMapService.Create(rig.HostOrder()) });
            rig.Pump();
            if (cash > 0)
            {
                rig.Press($"AddTender {cash}");
                // cash taken: going back asks first, as it removes the payments
                Assert.Equal(InternalMessage.ReturnToOrderClearPaymentsConfirmation, rig.Press("Назад").ConfirmMsg);
            }

            var view = rig.Press(cash > 0 ? "Да" : "Назад");
            Assert.Equal((WindowState.Tender, "Фискализация", OrderState.SubTotal), (view.WindowState, view.Screen, rig.Harness.Controller.OrderNew.State));
            // Going back removes the recorded cash sum from the order.
            Assert.Null(rig.HostOrder().TryGetOrderExternalDataByKey("VirtualCashSum"));
            Assert.Equal("Наличные", rig.Press("PrintFiscalReceipt Cash").Screen);
            rig.Press("AddTender 14000");
            Assert.Equal(OrderStatus.Closed, rig.HostOrder().Status);
        }

        [Theory]
        [InlineData(OrderState.PrepareSales, CommandResultTypes.Ok, OrderState.Sales)]
        [InlineData(OrderState.PrepareSales, CommandResultTypes.Error, OrderState.SubTotal)]
        [InlineData(OrderState.PrepareSubTotal, CommandResultTypes.Error, OrderState.Sales)]
        public void A_prepared_step_ends_in_its_state_or_goes_back_when_the_host_refuses(OrderState prepared, CommandResultTypes result, OrderState expected)
        {
            var harness = ControllerJobTests.Start("total");
            harness.Controller.OrderNew.State = prepared;
            // The handler is called directly with a built result. A refusal of a prepared sales
            // step goes to the total, and a refusal of a prepared total goes to sales.
            new CommandPrintOrderItems(harness.Controller).OrderStateHandler(new CommandResult("PrintOrderItems") { CommandResultType = result });
            Assert.Equal(expected, harness.Controller.OrderNew.State);
        }

        [Fact]
        public void An_employee_with_the_meal_right_is_found_by_the_tab_number()
        {
            using var t = new Terminal();
            var employee = t.Ok<EmployeeTabNumberResult>("EmployeeTabNumber 401");
            // The meal right comes back as the string "true".
            Assert.Equal(("Смирнова", "true"), (employee.Username, employee.IsMealAllowed));
        }

        [Fact]
        public void An_sbp_payment_cancelled_before_the_customer_pays_leaves_the_order_unpaid_then_it_is_paid()
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            t.Add(order, ("1001", 1, ""));
            t.Ok($"PrintFiscalReceipt 1 {order.Id} Sbp");
            // The SBP tender waits until the plugin settles the payment, so it runs on another
            // thread while the test cancels or confirms.
            var paying = Task.Run(() => t.Error($"AddTenderSbp 1 {order.Id} 15000"));
            Sbp(t, "CancelPayment");
            Assert.Contains("Оплата СБП отменена", paying.Result);
            // After the cancel, both the order and its payment are still New, so the second
            // attempt can pay.
            Assert.Equal((OrderStatus.New, PaymentStatus.New), (order.Status, order.Payments.Single().Status));

            var paid = Task.Run(() => t.Ok<AddTenderCommandResult>($"AddTenderSbp 1 {order.Id} 15000"));
            Sbp(t, "PaymentReceived");
            Assert.Equal(15000, paid.Result.Paid);
            Assert.Equal(OrderStatus.Closed, order.Status);
        }

        [Fact]
        public void A_sized_combo_is_entered_with_its_burger_its_side_and_its_drink_and_charged_as_the_receipt_shows()
        {
            using var rig = new ChainRig();
            rig.SendProducts();
            // "Два" sets a quantity of two for the next entry.
            rig.Press("Два");
            var view = rig.Press("AddCombo C1 Большой");
            var order = rig.HostOrder();
            var combo = order.Combos.Single();
            // the combo server prices one big combo (130 + 80 + 90); the receipt and the order charge two
            Assert.Equal(("Большой", 2, 300m), (combo.Size.Name, combo.Amount, combo.Price));
            Assert.Equal(new[] { "Бургер", "Картофель фри Большой", "Кола Большой" },
                combo.OrderRootItemsByGroups.Values.Select(id => (IOrderProductItem)order.Items.Single(i => i.Id == id)).Select(i => $"{i.Product.Name} {i.Size?.Name}".Trim()));
            // Two combos at 300 give 600 on the burger's line.
            Assert.Contains("2;БУРГЕР;600.00", view.ReceiptLines);
            Assert.Equal(600m, order.ResultSum);

            // a sauce chosen on one combo's burger splits it off; the order charges the sauce the receipt shows
            view = rig.Press("AddProduct 2001 0");
            // The sauce splits the two combos into two of one each, both at 300.
            Assert.Equal(new[] { (1, 300m), (1, 300m) }, rig.HostOrder().Combos.Select(c => (c.Amount, c.Price)));
            Assert.Contains("КЕТЧУП;20.00", view.ReceiptLines);
            // That is 600 + 20 = 620.
            Assert.Equal(2 * 300m + 20, rig.HostOrder().ResultSum);
            rig.Press("УдалЗаказ");
        }

        /// <summary>
        /// Asks the host's SBP plugin once its payment is pending (the cashier's cancel, the bank's notice).
        /// </summary>
        internal static void Sbp(Terminal t, string operation)
        {
            // The plugin answers this text until a payment is pending, so it is polled every 10
            // ms.
            while (t.Host.CallExternalOperation<string, string>(2, AlfabankSbpPlugin.Name, operation, null) == "Нет ожидающей оплаты СБП.")
                Thread.Sleep(10);
        }
    }
}
