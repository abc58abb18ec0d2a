/*
 * Exposes one visibility flag that a model can read and set.
 */
namespace POS.ViewModels.Interfaces.Base
{

    public interface IVisibleViewModel
    {
        bool IsVisible { get; set; }
    }

}
