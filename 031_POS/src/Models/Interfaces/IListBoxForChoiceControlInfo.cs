namespace POS.Models.Interfaces;

/// <summary>
/// Список выбора.
/// </summary>
public interface IListBoxForChoiceControlInfo : IControlInfo
{
        string Command { get; set; }
}
