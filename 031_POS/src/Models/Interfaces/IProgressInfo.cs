/*
 * Defines a progress view-model with the same active flag, date, name and text as IReportInfo,
 * plus a list of LoadProgressStep entries.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.Interfaces
{
    /// <summary>
    /// Интерфейс соответствующей View-модели
    /// </summary>
    public interface IProgressInfo
    {
        bool IsActive { get; set; }

        string ReportDate { get; set; }

        string Name { get; set; }

        string Text { get; set; }

        List<LoadProgressStep> Steps { get; set; }
    }
}
