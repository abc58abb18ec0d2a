/*
 * Holds a report's active flag, date, name and text, starting inactive with an empty name and
 * text.
 */
using System;
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    internal class ReportInfo : IReportInfo
    {
        public bool IsActive { get; set; }
        public string ReportDate { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }

        public ReportInfo()
        {
            IsActive = false;
            // Local date in the current culture's short format.
            ReportDate = DateTime.Now.ToShortDateString();
            Name = string.Empty;
            Text = string.Empty;
        }
    }
}
