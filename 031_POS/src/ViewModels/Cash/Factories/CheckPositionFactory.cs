/*
 * Creates a check position view model and passes this same factory into it, so every position
 * holds a reference to the factory that made it.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class CheckPositionFactory : ICheckPositionFactory
	{
		public ICheckPositionViewModel Create(ICheckPositionInfo position) => new CheckPositionViewModel(position, this);
	}
}
