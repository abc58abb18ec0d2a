/*
 * Chooses one printer and sends documents to it. Initialize must run before Print. It stores
 * either the report printer or the single terminal-linked printing device in selectedPrinter.
 * Print then dispatches on that object's runtime type to the matching operation-service overload.
 * Before Initialize, or when the stored object matches neither type, Print logs an error and
 * throws.
 */
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Attributes;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Print;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Plugins;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace InterComponentServices;

public class PrinterService
{
    private readonly IOperationService operations;
    private readonly ILogger logger;
    /// <summary>
    /// When true, the report printer is used directly and terminal links are never examined.
    /// </summary>
    private readonly bool isConfigWithCashRegister;

    /// <summary>
    /// Stays null until Initialize runs; calling Initialize again replaces the choice.
    /// </summary>
    private IEntity? selectedPrinter;

    public PrinterService(IOperationService operations,
        ILogger logger,
        bool isConfigWithCashRegister)
    {
        this.operations = operations ?? throw new ArgumentNullException(nameof(operations));
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        this.isConfigWithCashRegister = isConfigWithCashRegister;
    }

    public void Initialize()
    {
        logger.Debug("Initializing printer service...");

        if (this.isConfigWithCashRegister)
        {
            this.selectedPrinter = this.operations.GetReportPrinter();
            this.logger.Debug("Default printer initialized: {0}", this.selectedPrinter.Id);
        }
        else
        {
            this.logger.Debug("Looking for terminal-linked printers...");
            var printingDeviceInfos = this.operations.GetPrintingDeviceInfos();
            var hostTerminalPointsOfSale = this.operations.GetHostTerminalPointsOfSale();

            // A device counts as linked when its Id equals the Id of the cash register of any host
            // terminal point of sale.
            var linkedPrinters = printingDeviceInfos
                .Where(p => hostTerminalPointsOfSale
                    .Any(c => c.CashRegister?.Id == p.Id))
                .ToList();

            // Zero matches and several matches are handled the same way, because neither gives a
            // unique choice, so the report printer is used.
            if (linkedPrinters.Count == 1)
            {
                this.selectedPrinter = linkedPrinters[0];
                this.logger.Debug("Terminal-linked printer selected: {0}", this.selectedPrinter.Id);
            }
            else
            {
                this.selectedPrinter = this.operations.GetReportPrinter();
                this.logger.Warn("No unique terminal-linked printer found; default printer selected.");
            }
        }
    }

    public void Print(Document document)
    {
        // IPrinterQueueRef is tested first, so an object that implements both interfaces takes the
        // first branch.
        switch (this.selectedPrinter)
        {
            case IPrinterQueueRef printer:
                this.logger.Debug("Printing on default printer: {0}", printer.Id);
                this.operations.Print(printer, document, false);
                break;

            case IPrintingDeviceInfo printingDevice:
                this.logger.Debug("Printing on terminal-linked printer: {0}", printingDevice.Id);
                this.operations.Print(printingDevice, document);
                break;

            default:
                var message = "Failed to identify a printer for printing.";
                this.logger.Error(message);
                throw new InvalidOperationException(message);
        }
    }
}
