// Stand-in for the cash-register host itself: its fiscal register, printers and cheque hooks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Xml.Linq;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Common.Enums;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Print;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Plugins;

namespace Brarovo.Front.Api
{
    public sealed partial class InMemoryHost
    {
        private readonly List<IChequeTaskProcessor> processors = new List<IChequeTaskProcessor>();

        public PostResult GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            UserOf(credentials);
            var register = RegisterOf(cashRegister);
            lock (sync)
            {
                var status = registerDayOpenTime == null ? CashRegisterSessionStatus.Closed
                    : DateTime.Now - registerDayOpenTime > TimeSpan.FromHours(24) ? CashRegisterSessionStatus.Exceeded
                    : CashRegisterSessionStatus.Opened;
                return new CashRegisterResult { Success = true, SessionStatus = (int)status, Status = status.ToString(), Message = register.FriendlyName };
            }
        }

        public void CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool force, ICredentials credentials)
        {
            UserOf(credentials);
            RegisterOf(cashRegister);
            lock (sync) drawerOpened = true;
        }

        public Document GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            RegisterOf(cashRegister);
            // The cafe session's summary, by its name or by the id the shipped report button
            // (ОтчетСмены, ButtonsSystem.xml) gives it; any other report is refused.
            if (reportId != "CAFE_SESSION_SUMMARY_REPORT" && reportId != "1")
                throw new InvalidOperationException($"Отчёт {reportId} не найден.");
            lock (sync)
            {
                if (cafeSession == null)
                    throw new CafeSessionException("Кассовая смена не открыта.");
                return new Document(new XElement("doc",
                    new XElement("line", $"Кассовая смена {cafeSession.Number}"),
                    new XElement("line", $"Открыта: {cafeSession.OpenTime:dd.MM.yyyy HH:mm}, {cafeSession.ResponsibleManager.Name}"),
                    new XElement("line", $"Наличные: {GetHostTerminalCafeSessionCashSum(cafeSession):0.00}")));
            }
        }

        public IPrinterQueueRef GetReportPrinter() => Data.ReportPrinter ?? throw new ExternalOperationFailedException("No report printer.");

        public IReadOnlyList<IPrintingDeviceInfo> GetPrintingDeviceInfos() =>
            Data.PrintingDevices.Cast<IPrintingDeviceInfo>().Concat(Data.CashRegister == null ? Array.Empty<IPrintingDeviceInfo>() : new IPrintingDeviceInfo[] { Data.CashRegister }).ToList();

        public void Print(IPrinterQueueRef printer, Document document, bool wait)
        {
            if (printer?.Id != Data.ReportPrinter?.Id)
                throw new ExternalOperationFailedException("No such printer.");
            lock (sync) Printed.Add((printer.Id, document));
        }

        public bool Print(IPrintingDeviceInfo printer, Document document)
        {
            if (GetPrintingDeviceInfos().All(p => p.Id != printer?.Id))
                return false;
            lock (sync) Printed.Add((printer.Id, document));
            return true;
        }

        public IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor processor)
        {
            lock (sync) processors.Add(processor ?? throw new ArgumentNullException(nameof(processor)));
            return Disposable.Create(() => { lock (sync) processors.Remove(processor); });
        }

        private void ForEachProcessor(Action<IChequeTaskProcessor> hook)
        {
            IChequeTaskProcessor[] current;
            lock (sync) current = processors.OrderBy(p => p.IsPrimary).ToArray(); // a primary processor's results win
            foreach (var processor in current)
                hook(processor);
        }

        private ICashRegisterInfo RegisterOf(ICashRegisterInfo cashRegister) =>
            Data.CashRegister != null && cashRegister?.Id == Data.CashRegister.Id
                ? Data.CashRegister
                : throw new ExternalOperationFailedException("No such cash register.");
    }
}
