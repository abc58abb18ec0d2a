/*
 * Asks for confirmation of an employee list update, first setting TimeRecorderUpdateEmployees so
 * the pending confirmation is known to be for that update.
 */
using System;
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonEmployeeListUpdate : ButtonBase
    {
        //-------------------------------------------------------------------
        public ButtonEmployeeListUpdate(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        //-------------------------------------------------------------------
        public override void Action()
        {
            Controller.TimeRecorderUpdateEmployees = true;
            Controller.ShowConfirmMessage(Brarovo.Front.Api.TordeNo.Common.InternalMessage.ConfirmEmployeeListUpdate, true);
        }
    }
}
