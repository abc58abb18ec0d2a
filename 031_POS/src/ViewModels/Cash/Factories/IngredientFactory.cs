/*
 * Offers two Create overloads chosen by the info type: regular ingredients get the button core
 * factory and top ingredients get the button top factory.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class IngredientFactory : IIngredientFactory
	{
		private readonly IButtonContentFactory btnCoreFactory;
		private readonly IButtonTopFactory btnToggleFactory;

		public IngredientFactory(IButtonContentFactory btnCoreFactory, IButtonTopFactory btnToggleFactory)
		{
			this.btnCoreFactory = btnCoreFactory;
			this.btnToggleFactory = btnToggleFactory;
		}

		public IIngredientViewModel Create(IIngredientControlInfo info, IWindowInfo window) => new IngredientViewModel(btnCoreFactory, info, window);

		/// <summary>
		/// The compiler picks between the two overloads from the argument's declared type, not its
		/// runtime type.
		/// </summary>
		public ITopIngredientViewModel Create(ITopIngredientControlInfo infoTop, IWindowInfo window) => new TopIngredientViewModel(btnToggleFactory, infoTop, window);
	}
}
