using System.Linq;
using Brarovo.Front.Api.Data.Orders;
using InterComponentContracts.Dto;
using InterComponentContracts.Models;
using InterComponentServices;
using Newtonsoft.Json;
using Xunit;
using static TordeNo.Tests.Services.TestHost;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// The cash register monitor (020), registered on the host as the plugin registers it, keeps the receipt data
    /// of a paid order's fiscal cheque, from which the command processor prints its non-fiscal receipt.
    /// </summary>
    [Collection("Host")]
    public class ReceiptDataTests
    {
        [Fact]
        public void A_paid_order_carries_its_receipt_data_and_its_non_fiscal_receipt_is_printed_from_it()
        {
            using var t = new Terminal(Settings("name=\"NonFiscalChequePrintEnabled\" value=\"false\"", "name=\"NonFiscalChequePrintEnabled\" value=\"true\""));
            var monitor = new CashRegisterMonitor(t.Services.OrderExternalDataClient, Logger, t.Processor.CashierService, t.Settings,
                t.Services.SharedOperationService, t.Services.GtinHandler);
            using var hook = t.Host.RegisterChequeTaskProcessor(monitor);
            var order = t.NewOrder();
            t.Add(order, ("1001", 2, ""));
            var printed = t.Host.Printed.Count;

            t.Ok($"PrintFiscalReceipt 1 {order.Id} Cash");
            var paid = t.Ok<AddTenderCommandResult>($"AddTender 1 {order.Id} {(int)(order.ResultSum * 100)}");

            Assert.Equal((OrderStatus.Closed, false), (order.Status, paid.NonFiscalReceiptPrintedError));
            var receipt = JsonConvert.DeserializeObject<ReceiptData>(t.Services.OrderExternalDataClient.Get(order, "ReceiptData"));
            Assert.Equal((order.Id, false, t.Host.Data.CashRegister.Id), (receipt.ChequeTask.OrderId, receipt.ChequeTask.IsRefund, receipt.DeviceId));
            Assert.Equal(("1001", 2m), (receipt.ChequeTask.Sales[0].Code, receipt.ChequeTask.Sales[0].Amount));
            // one fiscal cheque, then the non-fiscal receipt of its lines, whose print time is kept on the closed order
            var documents = t.Host.Printed.Skip(printed).Select(p => p.Document.Markup.Value).ToList();
            Assert.Equal(2, documents.Count);
            Assert.StartsWith($"Кассовый чек заказа {order.Number}", documents[0]);
            Assert.StartsWith($"Заказ {order.Number}{receipt.ChequeTask.Sales[0].Name} 2", documents[1]);
            Assert.NotNull(order.TryGetOrderExternalDataByKey("NonFiscalReceiptPrintTime"));

            t.Ok($"PrintNonFiscalReceipt 1 {order.Id}"); // printed again on the cashier's retry
            Assert.Equal(documents[1], t.Host.Printed.Last().Document.Markup.Value);
        }
    }
}
