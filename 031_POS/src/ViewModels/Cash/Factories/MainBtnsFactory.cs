/*
 * Creates main button view models; every new one receives the same control factory given at
 * construction.
 */
using POS.ViewModels.Cash.Components;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class MainBtnsFactory : IMainBtnsFactory
	{
		private readonly IControlFactory controlFactory;

		public MainBtnsFactory(IControlFactory controlFactory)
		{
			this.controlFactory = controlFactory;
		}

		public IMainBtnsViewModel Create() => new MainBtnsViewModel(controlFactory);
	}
}
