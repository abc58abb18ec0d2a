/*
 * Reports the end of initialization. It can be sent only in InitializingIsOver, copies
 * IsInitializedSuccess into its data in Write, and its Work moves the component on to WaitForWork,
 * which opens the download path.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace ConfigurationDataComponent.Messages
{
    public class ConfigurationDataComponentInitIsOverOutMsg : OutputMessage
    {
        public ConfigurationDataComponentInitIsOverOutMsg(Component component)
            : base(component)
        {
            Data = new ConfigurationDataComponentInitResultData();
        }

        public override bool CalculateCondition()
        {
            return ((ConfigurationDataComponent)Component).InitializingIsOverResultSendCondition();
        }

        public override void Write()
        {
            ((ConfigurationDataComponentInitResultData)Data).IsInitializedSuccess = ((ConfigurationDataComponent)Component).IsInitializedSuccess;
        }

        public override void Work()
        {
            ((ConfigurationDataComponent)Component).InitializingIsOverResultAfterSendAction();
        }
    }
}
