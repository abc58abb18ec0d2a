namespace POS.Models.Interfaces;

/// <summary>
/// Картинка из массива байт в сетке.
/// </summary>
public interface IImageFromByteArrayControlInfo : IControlInfo, IButtonCoreControlInfo
{
}
