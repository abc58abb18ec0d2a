/*
 * Pairs a button with a row and column through the base, and adds a report date string.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    public class ReportControlInfo : ControlInfoBase, IReportControlInfo
    {
        public string ReportDate { get; set; }

        public ReportControlInfo(Button button, Int32 row, Int32 column)
            : base(button, row, column)
        {
            // Set once here in the current culture's short date format; callers may overwrite it.
            ReportDate = DateTime.Now.ToShortDateString();
        }
    }
}
