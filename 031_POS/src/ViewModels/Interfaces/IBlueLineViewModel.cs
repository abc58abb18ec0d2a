using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    /// <summary>
    /// Разделительная линия в сетке.
    /// </summary>
    public interface IBlueLineViewModel : IControlViewModel
    {
    }
}
