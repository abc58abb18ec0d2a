/*
 * Replays the last automatic transfer. After going back to the previous screen it sets the user
 * action to the ПЕРЕДАЧА id. It then runs the command kept in AutoTransferOrderFunctionForRetry,
 * which ButtonSend fills.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonRetryTransfer : ButtonBase
    {
        public ButtonRetryTransfer(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ShowPreviousScreen();
            this.Controller.ControllerUserAction = Id.ПЕРЕДАЧА.ToString();
            this.Controller.Function = this.Controller.AutoTransferOrderFunctionForRetry;
            this.Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
