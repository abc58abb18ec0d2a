/*
 * Brings the configuration data component's initialization outcome into the MediatorComponent.
 * Read copies IsInitializedSuccess from ConfigurationDataComponentInitResultData into
 * IsConfigurationDataComponentInitializedSuccess. CalculateCondition and Work delegate to
 * ConfigurationDataComponentInitIsOverMsgCondition and
 * ProcessConfigurationDataComponentInitResult.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    public class ConfigurationDataComponentInitIsOverInpMsg : InputMessage
    {
        /// <summary>
        /// The Component argument must in fact be a MediatorComponent: each override casts it, and
        /// a different type throws InvalidCastException.
        /// </summary>
        public ConfigurationDataComponentInitIsOverInpMsg(Component component)
            : base(component)
        {
            Data = new ConfigurationDataComponentInitResultData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent) Component).ConfigurationDataComponentInitIsOverMsgCondition();
        }

        public override void Read()
        {
            var castedData = (ConfigurationDataComponentInitResultData) Data;
            ((MediatorComponent) Component).IsConfigurationDataComponentInitializedSuccess =
                castedData.IsInitializedSuccess;
        }

        public override void Work()
        {
            ((MediatorComponent) Component).ProcessConfigurationDataComponentInitResult();
        }
    }
}
