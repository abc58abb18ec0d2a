/*
 * Collects status values for a cashier display. Nearly all of them are kept as preformatted
 * strings, beside two nullable times.
 */
using POS.Models.Interfaces;
using System;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="ICashierInfo"/>
    public class CashierInfo : ICashierInfo
    {
        public string StatusImage { get; set; }
        public string OperationTimer { get; set; }
        public string Employee { get; set; }
        public string SizePortion { get; set; }
        public string CashNumber { get; set; }
        public string CashType { get; set; }
        public string OrderCount { get; set; }
        public string Status { get; set; }
        public string Count { get; set; }
        public string Message { get; set; }
        public string BackupCashTerminalName { get; set; }
        /// <summary>
        /// Both times stay null until assigned, so null can mark a moment that has not happened, as
        /// distinct from any real time.
        /// </summary>
        public DateTime? OrderCreationTime { get; set; }
        public DateTime? PaymentBeginningTime { get; set; }

        /// <summary>
        /// Every string property starts empty rather than null, so readers need no null checks on
        /// them; the constructor does not touch the two times.
        /// </summary>
        public CashierInfo()
        {
            StatusImage = string.Empty;
            OperationTimer = string.Empty;

            Employee = string.Empty;
            SizePortion = string.Empty;

            CashNumber = string.Empty;
            CashType = string.Empty;

            OrderCount = string.Empty;
            Status = string.Empty;
            Count = string.Empty;

            Message = string.Empty;
            BackupCashTerminalName = string.Empty;
        }
    }
}
