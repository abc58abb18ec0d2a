/*
 * Places a progress view in the grid with a report date string.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IProgressControlInfo"/>
    public class ProgressControlInfo : ControlInfoBase, IProgressControlInfo
    {
        public string ReportDate { get; set; }

        public ProgressControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
            // Today's date at construction, in the current culture's short date pattern; it is not
            // refreshed later.
            ReportDate = DateTime.Now.ToShortDateString();
        }
    }
}
