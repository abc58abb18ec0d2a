// Stand-in for the cash-register host's API and the host itself: payment types, paying orders on the fiscal
// register, bills, cheques, refunds, the cash drawer and the register's session (fiscal day).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Print;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Host;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        IReadOnlyList<IPaymentType> GetPaymentTypes();

        /// <summary>
        /// Processes the order's payments on the fiscal register (its session must be open) and closes the order.
        /// Without forceClose the payments must cover the order's sum.
        /// </summary>
        void PayOrder(IOrder order, bool forceClose, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo);

        /// <summary>
        /// Takes a processed payment of an open order back to new.
        /// </summary>
        void UnprocessPayment(IOrder order, IPaymentItem payment, ICredentials credentials, string comment = null);

        /// <summary>
        /// Takes an order whose bill is printed back to new.
        /// </summary>
        void CancelBill(IOrder order, ICredentials credentials);

        /// <summary>
        /// Prints the fiscal cheque of the order's payments before the order is paid.
        /// </summary>
        void PrintFiscalChequeBeforePaymentOrder(IOrder order, bool printReceipt, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo = null);

        /// <summary>
        /// Adds a payment to the order at once (no edit session).
        /// </summary>
        IPaymentItemStub AddPaymentItem(decimal sum, IPaymentItemAdditionalData additionalData, IPaymentType paymentType, IOrder order, ICredentials credentials);

        /// <summary>
        /// Prints the cash memo (the list of goods) of a closed order.
        /// </summary>
        void PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials);

        /// <summary>
        /// Refunds a closed order on the fiscal register; an order is refunded once.
        /// </summary>
        void StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection section,
            IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, string comment);

        /// <summary>
        /// Refunds items sold without naming the order they were sold in.
        /// </summary>
        void StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection section,
            IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, string comment);

        IReadOnlyList<IRemovalType> GetRemovalTypesToStornoPastOrderItems();

        IReadOnlyList<TaxationSystem> GetTaxationSystemsToStornoPastOrderItems();

        bool CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials);

        /// <summary>
        /// Opens the register's session (fiscal day), the user being its manager.
        /// </summary>
        PostResult OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials);

        /// <summary>
        /// Prints the Z report, which closes the register's session.
        /// </summary>
        PostResult DoZReport(ICashRegisterInfo cashRegister, bool printReport, ICredentials credentials);

        ICashRegisterInfo GetCashRegisterInfoById(Guid id);

        /// <summary>
        /// The markup of a non-fiscal receipt of the cheque, with the plugin's additions.
        /// </summary>
        Document GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister);

        void PrintReceiptCheque(Guid deviceId, Document document);

        /// <summary>
        /// The document as the printer would lay it out (null: the register).
        /// </summary>
        Document FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printer, Document document);
    }

    public sealed partial class InMemoryHost
    {
        private readonly List<Refund> refunds = new List<Refund>();
        private bool drawerOpened;

        /// <summary>
        /// The refunds made so far.
        /// </summary>
        public IReadOnlyList<Refund> Refunds
        {
            get { lock (sync) return refunds.ToList(); }
        }

        /// <summary>
        /// The cashier shuts the cash drawer.
        /// </summary>
        public void CloseCashDrawer()
        {
            lock (sync) drawerOpened = false;
        }

        public IReadOnlyList<IPaymentType> GetPaymentTypes() => Data.PaymentTypes;

        internal void AddPrinted(Guid deviceId, Document document)
        {
            lock (sync) Printed.Add((deviceId, document));
        }

        public void PayOrder(IOrder order, bool forceClose, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            var user = UserOf(credentials);
            // an SBP payment waits for the customer's QR payment, outside the host's lock
            if (sbpPlugin != null && GetOrderById(order.Id).Payments.Any(p => p.Status == PaymentStatus.New && p.Type.Name == sbpPlugin.PaymentOptions.PaymentTypeName)
                && !sbpPlugin.WaitForPayment())
                throw new PaymentActionFailedException("Оплата СБП отменена.");
            ChangeAtOnce(order.Id, stored =>
            {
                RequireOpenRegisterSession();
                var payments = stored.PaymentList.Where(p => p.Status != PaymentStatus.Voided).ToList();
                if (payments.Count == 0)
                    throw new PaymentActionFailedException($"Order {stored.Number} has no payments.");
                if (!forceClose && payments.Sum(p => p.Sum) < stored.ResultSum)
                    throw new PaymentActionFailedException($"The payments of order {stored.Number} do not cover its sum {stored.ResultSum:0.00}.");
                var fiscal = payments.Where(p => (p.Type as PaymentType)?.Fiscal != false).ToList();
                foreach (var payment in payments)
                {
                    payment.Status = PaymentStatus.Processed;
                    payment.IsFiscalizedLocally = !payment.IsExternal && fiscal.Contains(payment);
                }

                // a fiscal cheque for what fiscal payment types pay, unless it is printed already
                if (!stored.IsFiscalizedBeforePayment && fiscal.Count > 0)
                    PrintFiscalCheque(stored, () => PrintCheque("Кассовый чек", stored, fiscal.Sum(p => p.Sum), chequeAdditionalInfo));
                stored.Status = OrderStatus.Closed;
                var now = DateTime.Now;
                stored.CloseTime = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond)); // the history keeps milliseconds
                stored.Waiter ??= user;
            });
        }

        public void UnprocessPayment(IOrder order, IPaymentItem payment, ICredentials credentials, string comment = null)
        {
            UserOf(credentials);
            ChangeAtOnce(order.Id, stored =>
            {
                var item = stored.PaymentList.FirstOrDefault(p => p.Id == payment.Id && p.Status == PaymentStatus.Processed)
                           ?? throw new PaymentActionFailedException($"Order {stored.Number} has no processed payment {payment.Id}.");
                item.Status = PaymentStatus.New;
                item.IsFiscalizedLocally = false;
            });
        }

        public void CancelBill(IOrder order, ICredentials credentials)
        {
            UserOf(credentials);
            ChangeAtOnce(order.Id, stored =>
            {
                if (stored.Status != OrderStatus.Bill)
                    throw new InvalidOperationException($"Order {stored.Number} has no bill.");
                stored.Status = OrderStatus.New;
                stored.BillTime = null;
            });
        }

        public IPaymentItemStub AddPaymentItem(decimal sum, IPaymentItemAdditionalData additionalData, IPaymentType paymentType, IOrder order, ICredentials credentials)
        {
            var session = CreateEditSession();
            var payment = session.AddPaymentItem(sum, additionalData, paymentType, order);
            SubmitChanges(session, credentials);
            return payment;
        }

        public void PrintFiscalChequeBeforePaymentOrder(IOrder order, bool printReceipt, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo = null)
        {
            UserOf(credentials);
            ChangeAtOnce(order.Id, stored =>
            {
                RequireOpenRegisterSession();
                var payments = stored.PaymentList.Where(p => p.Status == PaymentStatus.New).ToList();
                if (payments.Count == 0)
                    throw new PaymentActionFailedException($"Order {stored.Number} has no payments to fiscalize.");
                foreach (var payment in payments)
                    payment.IsFiscalizedLocally = true;
                stored.IsFiscalizedBeforePayment = true;
                PrintFiscalCheque(stored, () =>
                {
                    if (printReceipt)
                        PrintCheque("Кассовый чек", stored, payments.Sum(p => p.Sum), chequeAdditionalInfo);
                });
            });
        }

        public void PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
        {
            UserOf(credentials);
            if (pastOrder == null)
                throw new InvalidOperationException("No order to print the cash memo of.");
            var lines = pastOrder.Items.Select(i => new XElement("line", $"{i.Product.Name} {i.Amount:0.###} x = {i.SumWithDiscounts:0.00}"));
            lock (sync)
                Printed.Add((printer?.Id ?? RegisterOf(Data.CashRegister).Id, new Document(new XElement("doc", new XElement("line", $"Товарный чек к заказу {pastOrder.Number}"), lines))));
        }

        public void StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection section,
            IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, string comment)
        {
            UserOf(credentials);
            lock (sync)
            {
                var order = orders.TryGetValue(pastOrder.Id, out var stored) && stored.Status == OrderStatus.Closed
                    ? stored
                    : throw new InvalidOperationException($"No closed order {pastOrder.Number}.");
                if (order.Storned)
                    throw new InvalidOperationException("Заказ уже возвращён.");
                RequireOpenRegisterSession();
                order.Storned = true;
                order.Revision++;
                AddRefund(order.Id, pastOrder.Items, paymentType, removalType);
            }
        }

        public void StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection section,
            IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, string comment)
        {
            UserOf(credentials);
            if (items.Count == 0)
                throw new InvalidOperationException("No items to refund.");
            lock (sync)
            {
                RequireOpenRegisterSession();
                AddRefund(null, items, paymentType, removalType);
            }
        }

        public IReadOnlyList<IRemovalType> GetRemovalTypesToStornoPastOrderItems() => Data.RemovalTypes;

        public IReadOnlyList<TaxationSystem> GetTaxationSystemsToStornoPastOrderItems() => Data.CashRegister?.TaxationSystems ?? new List<TaxationSystem>();

        public bool CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            UserOf(credentials);
            RegisterOf(cashRegister);
            lock (sync) return drawerOpened;
        }

        public PostResult OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            RegisterOf(cashRegister);
            try
            {
                OpenRegisterDay(UserOf(credentials));
                return new PostResult { Success = true };
            }
            catch (ExternalOperationFailedException ex)
            {
                return new PostResult { Success = false, Message = ex.Message };
            }
        }

        public PostResult DoZReport(ICashRegisterInfo cashRegister, bool printReport, ICredentials credentials)
        {
            RegisterOf(cashRegister);
            try
            {
                var report = printReport ? GetReportMarkupById("CAFE_SESSION_SUMMARY_REPORT", cashRegister) : null;
                CloseRegisterDay(UserOf(credentials));
                if (report != null)
                    lock (sync) Printed.Add((cashRegister.Id, report));
                return new PostResult { Success = true, Message = report != null ? "Z-отчёт напечатан, день в фискальном регистраторе закрыт." : "День в фискальном регистраторе закрыт, Z-отчёт не печатался." };
            }
            catch (ExternalOperationFailedException ex)
            {
                return new PostResult { Success = false, Message = ex.Message };
            }
        }

        public ICashRegisterInfo GetCashRegisterInfoById(Guid id) =>
            Data.CashRegister?.Id == id ? Data.CashRegister : throw new InvalidOperationException($"No cash register {id}.");

        public Document GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            RegisterOf(cashRegister);
            var order = GetOrderById(chequeTask.OrderId);
            return new Document(new XElement("doc",
                chequeExtensions?.BeforeCheque,
                new XElement("line", $"Заказ {order.Number}"),
                chequeTask.Sales.Select(s => new XElement("line", $"{s.Name} {s.Amount:0.###}")),
                chequeExtensions?.AfterCheque));
        }

        public void PrintReceiptCheque(Guid deviceId, Document document)
        {
            if (GetPrintingDeviceInfos().All(p => p.Id != deviceId))
                throw new InvalidOperationException($"No printing device {deviceId}.");
            lock (sync) Printed.Add((deviceId, document));
        }

        public Document FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printer, Document document) =>
            new Document(new XElement("doc", document.Markup.DescendantsAndSelf("line").Select(l => new XElement("line", l.Value.Trim()))));

        private void RequireOpenRegisterSession()
        {
            if (cafeSession == null || registerDayOpenTime == null)
                throw new PaymentActionFailedException("Кассовая смена закрыта.");
        }

        private void PrintCheque(string title, Order order, decimal sum, ChequeAdditionalInfo info)
        {
            Printed.Add((RegisterOf(Data.CashRegister).Id, new Document(new XElement("doc",
                new XElement("line", $"{title} заказа {order.Number}"),
                new XElement("line", $"Итого: {sum:0.00}"),
                info == null ? null : new XElement("line", $"Чек отправлен: {info.Email}{info.PhoneOrCardNumber}")))));
        }

        /// <summary>
        /// A fiscal sale cheque of the order (its lines those of the order's history view) on the register: each
        /// registered cheque processor sees it before it is printed, the sales one returns replacing the cheque's
        /// (a primary processor's last), and after it, the order still open.
        /// </summary>
        private void PrintFiscalCheque(Order order, Action print)
        {
            var register = RegisterOf(Data.CashRegister);
            var task = new ChequeTask
            {
                OrderId = order.Id, IsRefund = false,
                Sales = ToPastOrder(order).Items.Select(i => new ChequeSale { Code = i.Product.Number, Name = i.Product.Name, Amount = i.Amount }).ToList()
            };
            var extensions = new CashRegisterChequeExtensions(new List<XElement>(), new List<XElement>(), null, null);
            ForEachProcessor(p => task.Sales = p.BeforeDoChequeAction(task, register, extensions, null)?.Sales ?? task.Sales);
            print();
            ForEachProcessor(p => p.AfterDoChequeAction(task, new PostResult { Success = true }, register, this, null));
        }

        private void AddRefund(Guid? orderId, IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType)
        {
            var refund = new Refund
            {
                OrderId = orderId, PaymentType = paymentType, RemovalType = removalType, Sum = items.Sum(i => i.SumWithDiscounts), Time = DateTime.Now, Items = items
            };
            refunds.Add(refund);
            Printed.Add((RegisterOf(Data.CashRegister).Id, new Document(new XElement("doc", new XElement("line", $"Чек возврата: {refund.Sum:0.00}")))));
        }

        /// <summary>
        /// The cash paid back from the drawer in the cafe session.
        /// </summary>
        private decimal CashRefundedIn(CafeSession session) =>
            refunds.Where(r => r.Time >= session.OpenTime && r.PaymentType?.Kind == PaymentTypeKind.Cash).Sum(r => r.Sum);
    }
}
