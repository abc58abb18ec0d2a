/*
 * Carries a download request and is accepted only in WaitForWork. Read copies the requested
 * revision from the data's Request into RevisionNumber, and Work runs DownloadConfigurationData
 * with it, leaving the component in WorkIsDone.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace ConfigurationDataComponent.Messages
{
    internal class InputConfigurationDataDownloadMessage : InputMessage
    {
        public InputConfigurationDataDownloadMessage(Component component)
            : base(component)
        {
            Data = new DownloadConfigurationData();
        }

        public override bool CalculateCondition()
        {
            return ((ConfigurationDataComponent)Component).DownloadConfigurationDataCondition();
        }

        public override void Work()
        {
            ((ConfigurationDataComponent)Component).DownloadConfigurationData();
        }

        public override void Read()
        {
            ((ConfigurationDataComponent)Component).RevisionNumber = ((DownloadConfigurationData)Data).Request;
        }
    }
}
