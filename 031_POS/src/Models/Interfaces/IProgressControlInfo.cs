namespace POS.Models.Interfaces;

/// <summary>
/// Ход выполнения.
/// </summary>
public interface IProgressControlInfo : IControlInfo
{
        string ReportDate { get; set; }
}
