namespace POS.Models.Interfaces;

/// <summary>
/// Shared by all screen infos.
/// </summary>
public interface IInfo
{
}
