/*
 * Builds image content view models from button core info and a window, passing along the agent and
 * button image factory captured at construction. It has the same shape as the button content
 * factory but returns a different view model type.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
	public class ImageFromByteArrayContentFactory : IImageFromByteArrayContentFactory
	{
		private readonly IAgentModel currentAgent;
		private readonly IButtonImageFactory imageFactory;

		public ImageFromByteArrayContentFactory(IAgentModel agent, IButtonImageFactory imageFactory)
		{
			currentAgent = agent;
			this.imageFactory = imageFactory;
		}

		public IImageFromByteArrayContentViewModel Create(IButtonCoreControlInfo info, IWindowInfo window) => new ImageFromByteArrayContentViewModel(currentAgent, imageFactory, info, window);
	}
}
