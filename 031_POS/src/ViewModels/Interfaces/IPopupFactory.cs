/*
 * Hides how popup window models are obtained behind one Create method.
 */
namespace POS.ViewModels.Interfaces
{
    public interface IPopupFactory
    {
        IPopupWindowViewModel Create();
    }
}
