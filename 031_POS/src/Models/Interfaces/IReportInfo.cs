/*
 * Defines a report view-model with an active flag, a name and a text, and keeps the date as a
 * string.
 */
namespace POS.Models.Interfaces
{
    /// <summary>
    /// Интерфейс соответствующей View-модели
    /// </summary>
    public interface IReportInfo
    {
        bool IsActive { get; set; }

        string ReportDate { get; set; }

        string Name { get; set; }

        string Text { get; set; }
    }
}
