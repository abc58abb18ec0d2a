/*
 * Creates a check position view-model from one position info.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface ICheckPositionFactory
    {
        ICheckPositionViewModel Create(ICheckPositionInfo position);
    }
}
