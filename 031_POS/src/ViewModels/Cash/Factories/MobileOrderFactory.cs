/*
 * Wraps each mobile order info in a new view model together with the agent captured at
 * construction; no state changes between calls.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class MobileOrderFactory : IMobileOrderFactory
	{
		private readonly IAgentModel agent;

		public MobileOrderFactory(IAgentModel agent)
		{
			this.agent = agent;
		}

		public IMobileOrderViewModel Create(IMobileOrderInfo info) => new MobileOrderViewModel(info, agent);
	}
}
