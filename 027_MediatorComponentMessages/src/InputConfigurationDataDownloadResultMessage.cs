/*
 * Receives a configuration data download result. Read stores DownloadResult from
 * ResultDownloadConfigurationData in ConfigurationDownloadResult. CalculateCondition and Work call
 * InputConfigurationDataDownloadResultCondition and
 * InputConfigurationDataDownloadResultCommandAction on the MediatorComponent.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class InputConfigurationDataDownloadResultMessage : InputMessage
	{
        public InputConfigurationDataDownloadResultMessage(Component component) : base(component)
        {
            Data = new ResultDownloadConfigurationData();
        }

        public override bool CalculateCondition()
		{
			return ((MediatorComponent)Component).InputConfigurationDataDownloadResultCondition();
		}

        public override void Work()
		{
			((MediatorComponent)Component).InputConfigurationDataDownloadResultCommandAction();
		}

		/// <summary>
		/// Read is declared after Work, but the source order of the overrides has no effect on when
		/// they are called.
		/// </summary>
		public override void Read()
		{
			var castedData = (ResultDownloadConfigurationData)Data;
			((MediatorComponent)Component).ConfigurationDownloadResult = castedData.DownloadResult;
		}
	}
}
