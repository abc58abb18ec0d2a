using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.TordeNo.Common;
using InterComponentContracts.Dto;
using Xunit;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// Paying orders through the command processor: the fiscal cheque first, then cash, card, write-off and
    /// non-fiscal tenders, and taking payments back.
    /// </summary>
    [Collection("Host")]
    public class PaymentCommandTests
    {
        [Fact]
        public void Orders_are_fiscalized_and_paid_by_cash_card_write_off_and_a_non_fiscal_tender()
        {
            using var t = new Terminal();
            var cash = t.NewOrder();
            t.Add(cash, ("1001", 1, ""));
            // A tender is refused until the fiscal receipt is printed.
            Assert.Equal(InternalMessage.OrderNotFiscalized, t.Error($"AddTender 1 {cash.Id} 10000"));

            t.Ok($"PrintFiscalReceipt 1 {cash.Id} Cash guest@mail.ru");
            Assert.True(cash.IsFiscalizedBeforePayment);
            // The receipt creates the cash payment of 150, fiscalized locally.
            Assert.Equal(("Наличные", 150m, true), (cash.Payments.Single().Type.Name, cash.Payments.Single().Sum, cash.Payments.Single().IsFiscalizedLocally));
            Assert.Equal("Данный заказ был ранее фискализирован.", t.Error($"PrintFiscalReceipt 1 {cash.Id} Cash"));
            // Tender sums are in hundredths: 10000 is 100.00 of the 150.00 due, so the order stays
            // new.
            Assert.Equal(10000, t.Ok<AddTenderCommandResult>($"AddTender 1 {cash.Id} 10000").Paid);
            Assert.Equal(OrderStatus.New, cash.Status);
            var paid = t.Ok<AddTenderCommandResult>($"AddTender 1 {cash.Id} 10000");
            // 20000 − 15000 leaves 5000 change, and the order closes.
            Assert.Equal((20000, 5000), (paid.Paid, paid.Change));
            Assert.Equal((OrderStatus.Closed, PaymentStatus.Processed), (cash.Status, cash.Payments.Single().Status));

            var card = t.NewOrder();
            t.Add(card, ("1001", 2, ""));
            t.Ok($"PrintFiscalReceipt 1 {card.Id} Card", $"AddTenderCard 1 {card.Id} 10000");
            Assert.Equal((OrderStatus.Closed, PaymentTypeKind.Card), (card.Status, card.Payments.Single().Type.Kind));

            var sbp = t.NewOrder();
            t.Add(sbp, ("1001", 1, ""));
            // Run on another task because the SBP payment waits for the QR to be paid, which the
            // next line signals.
            var paying = System.Threading.Tasks.Task.Run(() => t.Ok($"PrintFiscalReceipt 1 {sbp.Id} Sbp", $"AddTenderSbp 1 {sbp.Id} 17000"));
            Controller.OrderPaymentTests.Sbp(t, "PaymentReceived"); // the customer pays the QR
            paying.Wait();
            Assert.Equal((OrderStatus.Closed, "СБП"), (sbp.Status, sbp.Payments.Single().Type.Name));

            var printed = t.Host.Printed.Count;
            var meal = t.NewOrder();
            t.Add(meal, ("1002", 1, "Маленький"));
            // The & in the argument stands for a space: the reason is stored as two words.
            t.Ok($"AddWriteOffTender 1 {meal.Id} Питание&сотрудников 201");
            Assert.Equal(OrderStatus.Closed, meal.Status);
            Assert.Equal("Питание сотрудников", t.Host.GetPastOrders(meal.Number, null, null, false).Single().WriteoffReason);
            // the write-off reasons are the write-off types other than employee meals
            Assert.Equal(new[] { "Порча продукции", "Представительские расходы" }, t.Ok<List<string>>("WriteOffGetPaymentTypes"));

            var certificate = t.NewOrder();
            t.Add(certificate, ("1002", 1, "Маленький"));
            t.Ok($"AddNonFiscalTender 1 {certificate.Id} Сертификат");
            Assert.Equal(("Сертификат", OrderStatus.Closed), (certificate.Payments.Single().Type.Name, certificate.Status));
            // a write-off and a certificate are not fiscal payment types: no fiscal cheque, nothing fiscalized
            Assert.Equal(printed, t.Host.Printed.Count);
            Assert.DoesNotContain(meal.Payments.Concat(certificate.Payments), p => p.IsFiscalizedLocally);
        }

        [Fact]
        public void Payments_of_an_open_order_are_taken_back()
        {
            using var t = new Terminal();
            var order = t.NewOrder();
            t.Add(order, ("1002", 1, "Маленький"));
            t.Ok($"PrintFiscalReceipt 1 {order.Id} Cash", $"AddTender 1 {order.Id} 1000");
            // 1000 hundredths is recorded as a virtual cash sum of 10.
            Assert.Equal(10m, decimal.Parse(order.TryGetOrderExternalDataByKey("VirtualCashSum")));

            Assert.Equal("False", t.Ok($"TryCancelBill 1 {order.Id}"));
            t.Ok($"UnprocessPayment 1 {order.Id}");
            Assert.Empty(order.Payments);
            // Unprocessing also removes VirtualCashSum.
            Assert.Null(order.TryGetOrderExternalDataByKey("VirtualCashSum"));
            Assert.Null(t.Error($"DeleteOrderPayments 1 {order.Id}")); // nothing left to delete
            t.Ok($"DeleteAllExternalPaymentItems 1 {order.Id}");
            Assert.Equal("Данный заказ не является внешним.", t.Error($"PayExternalOrder 1 {order.Id}"));
        }
    }
}
