/*
 * Outgoing configuration data component initialization request, carrying a new
 * InitConfigurationDataComponentData that nothing here fills in.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    public class InitConfigurationDataComponentOutMsg : OutputMessage
    {
        public InitConfigurationDataComponentOutMsg(Component component)
            : base(component)
        {
            Data = new InitConfigurationDataComponentData();
        }

        /// <summary>
        /// The condition and the action come from WaitLightningConfigurationManagerCondition and
        /// WaitLightningConfigurationManagerAction, so changing that pair on MediatorComponent
        /// changes this message's behaviour too.
        /// </summary>
        public override bool CalculateCondition()
        {
            return ((MediatorComponent) Component).WaitLightningConfigurationManagerCondition();
        }

        public override void Work()
        {
            ((MediatorComponent) Component).WaitLightningConfigurationManagerAction();
        }
    }
}
