/*
 * Describes a load progress state: an active flag, a report date, a name, a text, and a list of
 * LoadProgressStep entries.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;
using System.Collections.Generic;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IProgressInfo"/>
    internal class ProgressInfo : IProgressInfo
    {
        public bool IsActive { get; set; }
        public string ReportDate { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public List<LoadProgressStep> Steps { get; set; }

        public ProgressInfo()
        {
            IsActive = false;
            // The date is taken once at construction as a short date string in the current
            // culture. Steps starts as a new empty list for callers to fill.
            ReportDate = DateTime.Now.ToShortDateString();
            Name = string.Empty;
            Text = string.Empty;
            Steps = new List<LoadProgressStep>();
        }
    }
}
