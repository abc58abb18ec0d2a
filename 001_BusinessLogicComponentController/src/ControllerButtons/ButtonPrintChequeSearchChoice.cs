/*
 * Switches to the PrintChequeSearchChoice window state with an empty screen name; neither the
 * order nor the action text is read.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using Entities.Enums;

    public class ButtonPrintChequeSearchChoice : ButtonBase
    {
        public ButtonPrintChequeSearchChoice(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ChangeScreen(string.Empty, WindowState.PrintChequeSearchChoice);
        }
    }
}
