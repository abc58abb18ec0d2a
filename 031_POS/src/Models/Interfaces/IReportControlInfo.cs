/*
 * Declares a report grid element that carries its report date as text.
 */
namespace POS.Models.Interfaces;

/// <summary>
/// Отчёт.
/// </summary>
public interface IReportControlInfo : IControlInfo
{
        string ReportDate { get; set; }
}
