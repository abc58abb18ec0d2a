// Stand-in for the host's Alfabank SBP (fast payments) plugin: paying an order's SBP payment shows the customer a
// QR and waits for its payment, which the bank reports ("PaymentReceived"; here the customer pays after
// CustomerPaysAfterMs), until the cashier cancels it ("CancelPayment", asked by the plugin's client).
using System.Threading;

namespace Brarovo.Front.Api.Host.Plugins
{
    public sealed class AlfabankSbpPlugin
    {
        public const string Name = "Integration.AlfabankSBPPlugin";

        private readonly object sync = new object();
        private bool pending;
        private bool cancelled;

        public AlfabankSbpPlugin(InMemoryHost host, Options options)
        {
            PaymentOptions = options ?? new Options();
            host.PublishOperation<string, string>(Name, "CancelPayment", _ => End(true));
            host.PublishOperation<string, string>(Name, "PaymentReceived", _ => End(false));
        }

        public Options PaymentOptions { get; }

        /// <summary>
        /// Holds the SBP payment pending until the customer pays it (true) or the cashier cancels it (false).
        /// </summary>
        internal bool WaitForPayment()
        {
            lock (sync)
            {
                pending = true;
                cancelled = false;
                Monitor.Wait(sync, PaymentOptions.CustomerPaysAfterMs);
                pending = false;
                return !cancelled;
            }
        }

        private string End(bool cancel)
        {
            lock (sync)
            {
                if (!pending)
                    return "Нет ожидающей оплаты СБП.";
                pending = false;
                cancelled = cancel;
                Monitor.PulseAll(sync);
                return cancel ? "Оплата СБП отменена." : "Оплата СБП получена.";
            }
        }

        public sealed class Options
        {
            public string PaymentTypeName { get; set; } = "СБП";

            public int CustomerPaysAfterMs { get; set; }
        }
    }
}
