namespace POS.Models.Interfaces;

/// <summary>
/// Кнопка в сетке.
/// </summary>
public interface IButtonControlInfo : IControlInfo, IButtonCoreControlInfo
{
        byte[] Image { get; set; }
}
