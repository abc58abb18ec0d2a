/*
 * Outgoing configuration download request. Write puts the component's NewConfigurationId into
 * DownloadConfigurationData.Request. CalculateCondition and Work call
 * OutputConfigurationDataDownloadCommandCondition and
 * OutputConfigurationDataDownloadCommandAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class OutputConfigurationDataDownloadMessage : OutputMessage
	{
        public OutputConfigurationDataDownloadMessage(Component component)
            : base(component)
        {
            Data = new DownloadConfigurationData();
        }

		public override bool CalculateCondition()
		{
			return ((MediatorComponent)Component).OutputConfigurationDataDownloadCommandCondition();
		}

		public override void Work()
		{
			((MediatorComponent)Component).OutputConfigurationDataDownloadCommandAction();
		}

		public override void Write()
		{
			var obj = (DownloadConfigurationData)Data;
			// Whatever NewConfigurationId holds at the moment Write runs is the value copied into
			// the request.
			obj.Request = ((MediatorComponent)Component).NewConfigurationId;
		}
	}
}
