/*
 * Builds byte-array image content from a core button info and its window.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface IImageFromByteArrayContentFactory
    {
        IImageFromByteArrayContentViewModel Create(IButtonCoreControlInfo info, IWindowInfo window);
    }
}
