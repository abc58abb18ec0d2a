/*
 * Creates a history orders view model with no per-call input, passing it the button core factory
 * and order history position factory captured at construction; every call yields a new,
 * independent instance.
 */
using POS.ViewModels.Cash.Components;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class HistoryOrdersFactory : IHistoryOrdersFactory
	{
		private readonly IButtonContentFactory buttonCoreFactory;
		private readonly IOrderHistoryPositionFactory orderHistoryPositionFactory;

		public HistoryOrdersFactory(IButtonContentFactory buttonCoreFactory, IOrderHistoryPositionFactory orderHistoryPositionFactory)
		{
			this.buttonCoreFactory = buttonCoreFactory;
			this.orderHistoryPositionFactory = orderHistoryPositionFactory;
		}

		public IHistoryOrdersViewModel Create() => new HistoryOrdersViewModel(buttonCoreFactory, orderHistoryPositionFactory);
	}
}
