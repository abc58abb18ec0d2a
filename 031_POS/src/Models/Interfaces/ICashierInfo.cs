using System;

namespace POS.Models.Interfaces;

/// <summary>
/// Сведения о кассе и кассире (шапка).
/// </summary>
public interface ICashierInfo
{
        /// <summary>
        /// Every header value arrives as ready-made text. Only the two times below are typed, and
        /// they are nullable.
        /// </summary>
        string StatusImage { get; set; }
        string OperationTimer { get; set; }
        string Employee { get; set; }
        string SizePortion { get; set; }
        string CashNumber { get; set; }
        string CashType { get; set; }
        string OrderCount { get; set; }
        string Status { get; set; }
        string Count { get; set; }
        string Message { get; set; }
        /// <summary>
        /// Null means no time was given for this frame.
        /// </summary>
        DateTime? OrderCreationTime { get; set; }
        DateTime? PaymentBeginningTime { get; set; }
}
