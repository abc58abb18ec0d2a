/*
 * Passes the whole user action string, unparsed, to the controller's HandleDTRunnerCommandChoice,
 * which does all the work. This button sets no state of its own.
 */
using System;
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonDTRunnerCommandChoice : ButtonBase
    {
        //-------------------------------------------------------------------
        public ButtonDTRunnerCommandChoice(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        //-------------------------------------------------------------------
        public override void Action()
        {
            Controller.HandleDTRunnerCommandChoice(Controller.ControllerUserAction);
        }
    }
}
