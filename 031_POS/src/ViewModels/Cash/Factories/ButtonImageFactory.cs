/*
 * Wraps an image info in a new button image view model on every call; the factory holds no state.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class ButtonImageFactory : IButtonImageFactory
	{
		public IButtonImageViewModel Create(IImageInfo info) => new ButtonImageViewModel(info);
	}
}
