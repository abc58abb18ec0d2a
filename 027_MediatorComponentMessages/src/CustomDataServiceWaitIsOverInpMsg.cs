/*
 * Reports the end of waiting for the custom data service. Read stores IsInitializedSuccess from
 * CustomDataServiceWaitResultData in the component's IsCustomDataServiceAvailable.
 * CalculateCondition and Work call CustomDataServiceWaitIsOverMsgCondition and
 * ProcessCustomDataServiceWaitIsOverResult.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    public class CustomDataServiceWaitIsOverInpMsg : InputMessage
    {
        public CustomDataServiceWaitIsOverInpMsg(Component component)
            : base(component)
        {
            Data = new CustomDataServiceWaitResultData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent) Component).CustomDataServiceWaitIsOverMsgCondition();
        }

        public override void Read()
        {
            // The success flag becomes the availability flag directly, so a false result sets
            // IsCustomDataServiceAvailable to false.
            var castedData = (CustomDataServiceWaitResultData) Data;
            ((MediatorComponent) Component).IsCustomDataServiceAvailable = castedData.IsInitializedSuccess;
        }

        public override void Work()
        {
            ((MediatorComponent) Component).ProcessCustomDataServiceWaitIsOverResult();
        }
    }
}
