namespace POS.Models.Interfaces;

/// <summary>
/// Элемент сетки; вид задаёт тип, данные берутся из окна.
/// </summary>
public interface IMessageControlInfo : IControlInfo
{
}
