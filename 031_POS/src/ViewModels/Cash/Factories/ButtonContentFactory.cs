/*
 * Builds button content view models on request, giving each new one the agent and image factory
 * captured at construction together with the control info and window passed to the call. Nothing
 * is cached between calls.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class ButtonContentFactory : IButtonContentFactory
	{
		private readonly IAgentModel currentAgent;
		private readonly IButtonImageFactory imageFactory;

		public ButtonContentFactory(IAgentModel agent, IButtonImageFactory imageFactory)
		{
			currentAgent = agent;
			this.imageFactory = imageFactory;
		}

		public IButtonContentViewModel Create(IButtonCoreControlInfo info, IWindowInfo window) => new ButtonContentViewModel(currentAgent, imageFactory, info, window);
	}
}
