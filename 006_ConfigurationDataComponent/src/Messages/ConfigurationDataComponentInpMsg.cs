/*
 * Starts initialization. It is accepted whenever the component is not already in Initializing, and
 * its Work runs the blocking wait for the config manager and the optional version check.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace ConfigurationDataComponent.Messages
{
    public class ConfigurationDataComponentInpMsg : InputMessage
    {
        public ConfigurationDataComponentInpMsg(Component component)
            : base(component)
        {
            Data = new InitConfigurationDataComponentData();
        }

        public override bool CalculateCondition()
        {
            return ((ConfigurationDataComponent)Component).InitConfigurationDataComponentMsgCondition();
        }

        public override void Work()
        {
            ((ConfigurationDataComponent)Component).WaitLightningConfigurationManager();
        }
    }
}
