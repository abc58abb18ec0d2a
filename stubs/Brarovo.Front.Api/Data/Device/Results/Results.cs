// Stand-in for the cash-register host's API: results of fiscal register operations.
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Device.Tasks;

namespace Brarovo.Front.Api.Data.Device.Results
{
    public class PostResult
    {
        public bool Success { get; init; }

        public string Message { get; init; }
    }

    /// <summary>
    /// The register's state; SessionStatus holds a CashRegisterSessionStatus value.
    /// </summary>
    public class CashRegisterResult : PostResult
    {
        public int? SessionStatus { get; init; }

        public string Status { get; init; }

        public string ExtendedStatus { get; init; }

        public int? ErrorCode { get; init; }

        public bool NearPaperEnd { get; init; }
    }

    /// <summary>
    /// What a cheque processor changes before the cheque is printed; null keeps the cheque's own.
    /// </summary>
    public class BeforeDoChequeActionResult
    {
        public List<ChequeSale> Sales { get; set; }
    }
}
