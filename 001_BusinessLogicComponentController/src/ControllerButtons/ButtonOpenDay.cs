/*
 * Asks for confirmation to open the day only when the cash terminal reports register status 0; any
 * other status is ignored with no message. OpenDayFr is set before the confirmation is shown.
 */
using System;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonOpenDay : ButtonBase
    {
        public ButtonOpenDay(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (this.Controller.CashTerminalData.CashRegisterStatus == 0)
            {
                this.Controller.OpenDayFr = true;
                // The second argument is false when a confirmation window is already showing.
                this.Controller.ShowConfirmMessage(InternalMessage.ConfirmOpenDay, this.Controller.WindowState != WindowState.Confirm);
            }
        }
    }
}
