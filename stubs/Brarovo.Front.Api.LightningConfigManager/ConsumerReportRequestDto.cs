// Stand-in for the configuration manager's contracts: a report a consumer sends back about a configuration.
namespace Brarovo.Front.Api.LightningConfigManager.Contracts
{
    public enum ConsumerReportTypeDto
    {
        Info,
        Warning,
        Error,
        Begun,
        Succeeded,
        Failed,
        OperationResult
    }

    /// <summary>
    /// ContextId is the revision (or the update context) the report is about.
    /// </summary>
    public class ConsumerReportRequestDto
    {
        public ConsumerReportRequestDto(int contextId, ConsumerReportTypeDto reportType, string message)
        {
            ContextId = contextId;
            ReportType = reportType;
            Message = message;
        }

        public int ContextId { get; }

        public ConsumerReportTypeDto ReportType { get; }

        public string Message { get; }
    }
}
