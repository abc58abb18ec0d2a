/*
 * Creates a main-buttons view-model and takes no arguments.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface IMainBtnsFactory
    {
        IMainBtnsViewModel Create();
    }
}
