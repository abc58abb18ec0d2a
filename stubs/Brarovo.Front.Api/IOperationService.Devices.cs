// Stand-in for the cash-register host's API: the fiscal register and the printers.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Print;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.Plugins;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>
        /// The register's state (its CashRegisterResult).
        /// </summary>
        PostResult GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials);

        void CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool force, ICredentials credentials);

        /// <summary>
        /// The markup of a report of the register's cafe session (e.g. "CAFE_SESSION_SUMMARY_REPORT").
        /// </summary>
        Document GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister);

        IPrinterQueueRef GetReportPrinter();

        IReadOnlyList<IPrintingDeviceInfo> GetPrintingDeviceInfos();

        void Print(IPrinterQueueRef printer, Document document, bool wait);

        bool Print(IPrintingDeviceInfo printer, Document document);

        /// <summary>
        /// Hooks the processor into the register operations until the returned handle is disposed.
        /// </summary>
        IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor processor);
    }
}
