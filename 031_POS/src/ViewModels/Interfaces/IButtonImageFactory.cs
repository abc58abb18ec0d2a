/*
 * Creates a button image view-model from an image info.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface IButtonImageFactory
    {
        IButtonImageViewModel Create(IImageInfo info);
    }
}
