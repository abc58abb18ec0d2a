// Stand-in for the cash-register host's API: the cheque the host sends to a fiscal register.
using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Device.Tasks
{
    public class ChequeTask
    {
        public Guid OrderId { get; set; }

        public bool? IsRefund { get; set; }

        public List<ChequeSale> Sales { get; set; } = new List<ChequeSale>();
    }

    /// <summary>
    /// A correction cheque (FFD 1.1) for a paid order.
    /// </summary>
    public class Ffd11CorrectionTask : ChequeTask
    {
    }

    /// <summary>
    /// One line of a cheque.
    /// </summary>
    public class ChequeSale
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public decimal? Amount { get; set; }

        public string GtinCode { get; set; }

        public ChequeSaleFfd12 Ffd12 { get; set; }
    }

    /// <summary>
    /// The FFD 1.2 data of a cheque line.
    /// </summary>
    public class ChequeSaleFfd12
    {
        public string MarkingCode { get; set; }
    }
}
