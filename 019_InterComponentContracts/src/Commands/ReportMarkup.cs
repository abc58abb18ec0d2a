/*
 * A plugin command holding one report id, shaped like PrintReport; null throws, empty text passes.
 */
using System;

namespace InterComponentContracts.Commands
{
    public class ReportMarkup : Interfaces.IPluginCommand
    {
        public string ReportId { get; }

        public ReportMarkup(string reportId)
        {
            ReportId = reportId ?? throw new ArgumentNullException(nameof(reportId));
        }
    }
}
