namespace POS.Models.Interfaces;

/// <summary>
/// Второй список выбора.
/// </summary>
public interface IListBoxForChoiceSecondControlInfo : IControlInfo
{
        string Command { get; set; }
}
