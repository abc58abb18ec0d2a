/*
 * A plugin command holding one report id; a null id throws, but an empty string passes.
 */
using System;

namespace InterComponentContracts.Commands
{
    public class PrintReport : Interfaces.IPluginCommand
    {
        public string ReportId { get; }

        public PrintReport(string reportId)
        {
            ReportId = reportId ?? throw new ArgumentNullException(nameof(reportId));
        }
    }
}
