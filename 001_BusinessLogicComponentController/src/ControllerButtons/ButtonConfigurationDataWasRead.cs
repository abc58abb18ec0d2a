/*
 * Acknowledges that configuration data has been read by clearing NeedReloadConfigurationData,
 * after logging the field name and its new value at trace level.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonConfigurationDataWasRead : ButtonBase
    {
        public ButtonConfigurationDataWasRead(BusinessLogicControllerComponent controller) : base(controller) {}

        public override void Action()
        {
            Controller.Log.Trace("ConfigurationDataWasRead processing. Set field {0} to {1}", "NeedReloadConfigurationData", false);
            Controller.NeedReloadConfigurationData = false;
        }
    }
}
