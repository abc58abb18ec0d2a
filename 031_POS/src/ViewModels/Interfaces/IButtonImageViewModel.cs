/*
 * Gives a button's look as a text color, a color and an image path, all strings, and refreshes it
 * from an image info through ManualUpdate.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IButtonImageViewModel : IViewModel
    {
        string TextColor { get; set; }

        string Color { get; set; }

        string ImagePath { get; set; }

        void ManualUpdate(IImageInfo image);
    }
}
