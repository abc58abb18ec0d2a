/*
 * Splits the user action on newlines, stores the first part in PaymentWait and makes the second
 * part the new ControllerUserAction; any parts after the second are dropped.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonPaymentWait : ButtonBase
    {
        public ButtonPaymentWait(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            var separatorArray = new char[1] { '\n' };
            var commands = this.Controller.ControllerUserAction.Split(separatorArray);
            this.Controller.PaymentWait = commands[0];
            // An action with no newline throws IndexOutOfRangeException here.
            this.Controller.ControllerUserAction = commands[1];
        }
    }
}
