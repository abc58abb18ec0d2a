/*
 * Creates keyboard button view models, each receiving the button core factory held since
 * construction together with the keyboard info and window given to the call.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class KeyboardButtonsFactory : IKeyboardButtonsFactory
	{
		private readonly IButtonContentFactory btnCoreFactory;

		public KeyboardButtonsFactory(IButtonContentFactory btnCoreFactory)
		{
			this.btnCoreFactory = btnCoreFactory;
		}

		public IKeyboardBtnsViewModel Create(IKeyboardBtnsControlInfo info, IWindowInfo window) => new KeyboardBtnsViewModel(btnCoreFactory, info, window);
	}
}
