/*
 * Passes the raw user action unchanged as the model function command and sets the controller state
 * to CallModel, with no parsing or checks here.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonPrintCashMemoChequeOrderProducts : ButtonBase
    {
        public ButtonPrintCashMemoChequeOrderProducts(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.Function = this.Controller.ControllerUserAction;
            this.Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
