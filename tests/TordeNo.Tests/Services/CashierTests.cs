using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Entities.Exceptions;
using InterComponentContracts.Models;
using InterComponentServices;
using Newtonsoft.Json;
using Xunit;
using static TordeNo.Tests.Services.TestHost;

namespace TordeNo.Tests.Services
{
    /// <summary>
    /// The cashier, cash sum and register services against a fresh host stand-in each.
    /// </summary>
    [Collection("Host")]
    public class CashierTests
    {
        /// <summary>
        /// The terminal id is written in the hyphenated "D" form, so the key matches only when
        /// built the same way.
        /// </summary>
        private static string CashierKey(Guid terminal) => $"REGISTERED_CASHIER_ON_TERMINAL_{terminal:D}_WITH_FR";

        [Fact]
        public void Cashier_registers_with_both_sessions_is_restored_after_a_restart_and_unregisters_with_the_report()
        {
            var (host, config) = FreshHost();
            // The monitor gets no cashier service here. It only reports register status changes to
            // the list below.
            var monitor = new CashRegisterMonitor(new OrderExternalDataClient(Logger), Logger, null, Settings(), new SharedOperationService { BadOperationService = host }, new GtinHandler(Logger));
            var states = new List<int?>();
            monitor.OnCashRegisterStatusChanged.Subscribe(s => states.Add(s.SessionState));
            // Disposing the hook at the end of the test stops cheque tasks from reaching this
            // monitor.
            using var hook = host.RegisterChequeTaskProcessor(monitor);
            var cashier = Cashier(host, config);

            var user = cashier.RegisterCashier(host.GetUserById(Ivanova));

            Assert.True(user.IsSessionOpen);
            Assert.Equal(1, host.TryGetCafeSessionByCashRegister(host.Data.CashRegister).Number);
            // Registering stores the cashier's badge under the terminal key. A later instance
            // reads it from there.
            Assert.Equal("101", host.TryGetCustomData(CashierKey(config.TerminalId)));
            // Registration resets the last cash collection sum for this terminal to "0".
            Assert.Equal("0", host.TryGetCustomData($"CashSumService_{config.TerminalId:D}_LastIncassationSum"));
            // A second registration while a cashier is registered is refused.
            Assert.Throws<BusinessValidationException>(() => cashier.RegisterCashier(user));

            // A new service over the same host stands in for a restart. It finds the cashier only
            // through the stored key and the open cafe session.
            var restarted = Cashier(host, config);
            Assert.Equal(Ivanova, restarted.GetRegisteredCashierUser().Id);
            restarted.UnregisterCashier();

            Assert.False(restarted.IsCashierRegistered());
            Assert.Null(host.TryGetCafeSessionByCashRegister(host.Data.CashRegister));
            Assert.Null(host.TryGetCustomData(CashierKey(config.TerminalId)));
            // Unregistering prints exactly one document, the cash shift report.
            Assert.StartsWith("Кассовая смена 1", host.Printed.Single().Document.Markup.Value);
            Assert.Equal(new int?[] { 1 }, states); // the register's day stays open after the cashier leaves
            // Unregistering when no cashier is registered is refused too.
            Assert.Throws<BusinessValidationException>(() => restarted.UnregisterCashier());
        }

        [Fact]
        public void Cashier_rules_permissions_stale_registrations_and_orphan_sessions()
        {
            var (host, config) = FreshHost();
            var cashier = Cashier(host, config);

            // no cashier permission: reported as not found, nothing opened
            Assert.Throws<BusinessValidationException>(() => cashier.RegisterCashier(host.GetUserById(Sidorov)));
            Assert.Null(host.TryGetCafeSessionByCashRegister(host.Data.CashRegister));
            // Badge lookup still works for a user who can be registered, so the refusal above is
            // about permission.
            Assert.Equal("Петров", cashier.FindUserByBadgeNumber("201").Name);

            // a stored badge without an open cafe session is dropped on start
            host.AddOrUpdateCustomData(CashierKey(config.TerminalId), "101");
            // The stale badge is checked when the service is built, not on first use.
            Assert.False(Cashier(host, config).IsCashierRegistered());
            Assert.Null(host.TryGetCustomData(CashierKey(config.TerminalId)));

            // a cafe session left open with no registered cashier is closed
            host.OpenCafeSession(host.Login("2222"));
            // Synchronizing closes the session left open with no registered cashier.
            cashier.SynchronizeCashiers();
            Assert.Null(host.TryGetCafeSessionByCashRegister(host.Data.CashRegister));
        }

        [Fact]
        public void Cash_collection_is_signalled_once_per_cafe_session()
        {
            var (host, config) = FreshHost();
            var cashSum = new CashSumService(host, config, Logger);
            // SaveIncasSum throws before Initialize. The order of these two calls matters.
            Assert.Throws<InvalidOperationException>(() => cashSum.SaveIncasSum());
            cashSum.Initialize();
            Assert.False(cashSum.NeedCashCollection(-1)); // no cafe session

            host.OpenCafeSession(host.Login("1111"));
            cashSum.SaveIncasSum();

            // With 0 there is no signal. With -1 the first call signals and the second does not,
            // so the signal comes once per cafe session.
            Assert.False(cashSum.NeedCashCollection(0));
            Assert.True(cashSum.NeedCashCollection(-1));
            Assert.False(cashSum.NeedCashCollection(-1));
        }

        [Fact]
        public void Config_update_state_is_kept_per_terminal()
        {
            var (host, config) = FreshHost();
            // The state is kept in the host, so a new instance built with the same config reads it
            // back.
            new ConfigUpdateStateService(host, Logger, config).SetState(true, 5);

            var restarted = new ConfigUpdateStateService(host, Logger, config);
            Assert.True(restarted.FindState());
            Assert.Equal(5, restarted.GetContextData());

            restarted.SetState(false, 0);
            Assert.False(new ConfigUpdateStateService(host, Logger, config).FindState());
            // Clearing the state makes the context data read -1, not the 0 that was passed in.
            Assert.Equal(-1, restarted.GetContextData());
        }

        [Fact]
        public void Cheques_get_marking_codes_and_sale_cheques_leave_their_receipt_data_on_the_order()
        {
            var (host, config) = FreshHost();
            var client = new OrderExternalDataClient(Logger);
            var cashier = Cashier(host, config);
            cashier.RegisterCashier(host.GetUserById(Ivanova));
            var monitor = new CashRegisterMonitor(client, Logger, cashier,
                Settings("name=\"NonFiscalChequePrintEnabled\" value=\"false\"", "name=\"NonFiscalChequePrintEnabled\" value=\"true\""),
                new SharedOperationService { BadOperationService = host }, new GtinHandler(Logger));
            var task = new ChequeTask
            {
                IsRefund = false,
                Sales =
                {
                    new ChequeSale { GtinCode = "04600000000017", Amount = 2.7m, Ffd12 = new ChequeSaleFfd12() },
                    new ChequeSale { GtinCode = "04600000000017", Amount = 1 },
                    new ChequeSale { Amount = 1, Ffd12 = new ChequeSaleFfd12() }
                }
            };

            // The same Sales list comes back, so marking codes are written into the caller's
            // sales.
            Assert.Same(task.Sales, monitor.BeforeDoChequeAction(task, host.Data.CashRegister, null, null).Sales);
            Assert.Equal("###2000:04600000000017|||2108:0|||1023:2|||1262:030|||1263:26.03.2022|||1264:477|||1265:mode=horeca", task.Sales[0].Ffd12.MarkingCode);
            // The third sale has no GTIN, so it gets no marking code. The second has a GTIN but no
            // Ffd12 to hold one.
            Assert.Null(task.Sales[2].Ffd12.MarkingCode);
            // a negative amount fails the marking: the cheque keeps its own sales
            var negative = new ChequeTask { Sales = { new ChequeSale { GtinCode = "1", Amount = -1, Ffd12 = new ChequeSaleFfd12() } } };
            Assert.Null(monitor.BeforeDoChequeAction(negative, host.Data.CashRegister, null, null).Sales);

            var edit = host.CreateEditSession();
            var stub = edit.CreateOrder();
            task.OrderId = host.SubmitChanges(edit, cashier.GetRegisteredCashierCredentials()).Get(stub).Id;
            // Only after a successful post is the receipt data written to the order.
            monitor.AfterDoChequeAction(task, new PostResult { Success = true }, host.Data.CashRegister, host, null);

            var order = host.GetOrderById(task.OrderId);
            var receipt = JsonConvert.DeserializeObject<ReceiptData>(client.Get(order, "ReceiptData"));
            // The receipt keeps all three sales, including those without a marking code.
            Assert.Equal((host.Data.CashRegister.Id, 3), (receipt.DeviceId, receipt.ChequeTask.Sales.Count));
            Assert.NotNull(order.TryGetOrderExternalDataByKey("ReceiptDataCreateTimeKey"));
        }

        [Fact]
        public void Manager_is_authenticated_by_personal_code_pin_and_permission()
        {
            // Reading Attached makes sure the shared host is attached before the static worker is
            // used.
            _ = Attached;
            Assert.True(ManagerCredentialsWorker.AuthManager("201", "2222", new[] { "MANAGER" }, out _));
            Assert.NotNull(ManagerCredentialsWorker.GetManagerCredentials());

            Assert.False(ManagerCredentialsWorker.AuthManager("999", "2222", new[] { "MANAGER" }, out var mismatch));
            Assert.StartsWith("Incorrect combination", mismatch);
            // A failed code/PIN match leaves the previously authenticated manager in place.
            Assert.NotNull(ManagerCredentialsWorker.GetManagerCredentials());

            Assert.False(ManagerCredentialsWorker.AuthManager("101", "1111", new[] { "MANAGER" }, out var denied));
            // A user without the permission gets the message "False", and the stored manager
            // credentials are cleared.
            Assert.Equal("False", denied);
            Assert.Throws<InvalidOperationException>(() => ManagerCredentialsWorker.GetManagerCredentials());
        }
    }
}
