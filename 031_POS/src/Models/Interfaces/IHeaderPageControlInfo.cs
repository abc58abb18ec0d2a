namespace POS.Models.Interfaces;

/// <summary>
/// Заголовок страницы в сетке.
/// </summary>
public interface IHeaderPageControlInfo : IControlInfo
{
        string Text { get; set; }
}
