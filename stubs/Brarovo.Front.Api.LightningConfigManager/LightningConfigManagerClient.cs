// Stand-in for the configuration manager's client: the manager itself is a server that can't be had here,
// so this keeps it in memory (the revisions published to it and the reports its consumers send).
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Front.Api.LightningConfigManager.Contracts
{
    public class LightningConfigManagerClient
    {
        private readonly object sync = new object();
        private readonly SortedDictionary<int, byte[]> revisions = new SortedDictionary<int, byte[]>();
        private readonly List<ConsumerReportRequestDto> reports = new List<ConsumerReportRequestDto>();

        /// <summary>
        /// A stopped manager fails its health check and answers no request.
        /// </summary>
        public bool IsRunning { get; set; } = true;

        public IReadOnlyList<ConsumerReportRequestDto> Reports
        {
            get { lock (sync) return reports.ToArray(); }
        }

        public void PublishRevision(int revisionNumber, byte[] data)
        {
            lock (sync) revisions[revisionNumber] = data;
        }

        public bool HealthChecks() => IsRunning;

        /// <summary>
        /// The newest published revision; 0 when there is none or the manager does not answer.
        /// </summary>
        public int TryGetActualRevisionNumber()
        {
            lock (sync) return IsRunning && revisions.Count > 0 ? revisions.Keys.Last() : 0;
        }

        /// <summary>
        /// Null when the revision is unknown or the manager does not answer.
        /// </summary>
        public byte[] TryGetConfigurationData(int revisionNumber)
        {
            lock (sync) return IsRunning && revisions.TryGetValue(revisionNumber, out var data) ? data : null;
        }

        /// <summary>
        /// False when the manager does not answer; the report is then lost.
        /// </summary>
        public bool TrySendReport(ConsumerReportRequestDto report)
        {
            if (!IsRunning)
                return false;
            lock (sync) reports.Add(report);
            return true;
        }
    }
}
