/*
 * Produces check view models for an order, handing each one the shared agent and a check position
 * factory, so the check view model receives a way to create position view models.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class CheckForOrderFactory : ICheckForOrderFactory
	{
		private readonly IAgentModel agent;
		private readonly ICheckPositionFactory checkPositionFactory;

		public CheckForOrderFactory(IAgentModel agent, ICheckPositionFactory checkPositionFactory)
		{
			this.agent = agent;
			this.checkPositionFactory = checkPositionFactory;
		}

		public ICheckForOrderViewModel Create(ICheckForOrderInfo info) => new CheckForOrderViewModel(info, agent, checkPositionFactory);
	}
}
