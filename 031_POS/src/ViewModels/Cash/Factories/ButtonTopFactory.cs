/*
 * Creates top-button view models that share the agent given to the constructor; the agent is a
 * public settable property, so replacing it affects only later Create calls.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class ButtonTopFactory : IButtonTopFactory
	{
		public IAgentModel agentModel { get; set; }

		public ButtonTopFactory(IAgentModel agentModel)
		{
			this.agentModel = agentModel;
		}

		public IButtonTopViewModel Create(IButtonTopControlInfo info, IWindowInfo window) => new ButtonTopViewModel(agentModel, info, window);
	}
}
