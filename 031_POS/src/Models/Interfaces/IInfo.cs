using POS.Enums;

namespace POS.Models.Interfaces;

/// <summary>
/// Shared by all screen infos so a color from the Colors enum can be applied.
/// </summary>
public interface IInfo
{
    void SetColor(Colors color);

}
