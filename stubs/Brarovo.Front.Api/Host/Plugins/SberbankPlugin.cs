// Stand-in for the host's Sberbank card payments plugin: it keeps the bank terminal's session, which holds
// the card payments made since it was last closed, and closes it (prints the reconciliation slip) on request.
using System;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Print;

namespace Brarovo.Front.Api.Host.Plugins
{
    public sealed class SberbankPlugin
    {
        public const string Name = "Brarovo.Front.Api.SberbankPlugin";

        private readonly InMemoryHost host;
        private DateTime sessionOpened = DateTime.MinValue;

        public SberbankPlugin(InMemoryHost host)
        {
            this.host = host;
            host.PublishOperation<string, string>(Name, "CloseSession", _ => CloseSession());
        }

        /// <summary>
        /// Closes the terminal's session: the card payments of the orders closed since it opened are summed
        /// up on the slip, and a new session begins. The register must be there to print the slip.
        /// </summary>
        private string CloseSession()
        {
            var register = host.Data.CashRegister;
            if (register == null)
                return JsonSerializer.Serialize(new { success = false, description = "Нет принтера для слипа сверки итогов." });
            var now = DateTime.Now;
            var cardPayments = host.GetOrders(includeClosedOrders: true)
                .Where(o => o.Status == OrderStatus.Closed && o.CloseTime >= sessionOpened && o.CloseTime <= now)
                .SelectMany(o => o.Payments)
                .Where(p => p.Type.Kind == PaymentTypeKind.Card && p.Status == PaymentStatus.Processed)
                .ToList();
            host.AddPrinted(register.Id, new Document(new XElement("doc",
                new XElement("line", "Сверка итогов"),
                new XElement("line", $"Оплат картой: {cardPayments.Count}, на сумму {cardPayments.Sum(p => p.Sum):0.00}"))));
            sessionOpened = now;
            return JsonSerializer.Serialize(new { success = true, description = $"Сверка итогов: {cardPayments.Count}" });
        }
    }
}
