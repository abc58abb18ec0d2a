/*
 * Sends the download result and can be sent only in WorkIsDone. Write copies DownloadResult into
 * the data, and Work then clears it and returns the component to WaitForWork. Write must therefore
 * run before Work for a non-null result to go out.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace ConfigurationDataComponent.Messages
{
    internal class OutputConfigurationDataDownloadResultMessage : OutputMessage
    {
        public OutputConfigurationDataDownloadResultMessage(Component component) : base(component)
        {
            Data = new ResultDownloadConfigurationData();
        }

        public override bool CalculateCondition()
        {
            return ((ConfigurationDataComponent)Component).OutputConfigurationDataCommandCondition();
        }

        public override void Write()
        {
            ((ResultDownloadConfigurationData)Data).DownloadResult = ((ConfigurationDataComponent)Component).DownloadResult;
        }

        public override void Work()
        {
            ((ConfigurationDataComponent)Component).OutputConfigurationDataCommandAction();
        }
    }
}
