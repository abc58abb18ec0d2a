/*
 * Handles a write-off tender. Token 1 of the action text is a number that must be non-zero, and
 * token 2 is the payment type, with '&' standing for spaces. It shows the write-off screen and
 * builds the write-off command, appending the raw type token in write-off mode. It also stores the
 * readable type, resets timestamps and shows a wait screen so the model runs after the view
 * update.
 */
using System;
using System.Linq;

using Entities.Enums;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonAddWriteOffTender : ButtonBase
    {
        public ButtonAddWriteOffTender(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Tokens 1 and 2 are read without a length check, so the action text needs at least
            // three tokens.
            var strArr = this.Controller.ControllerUserAction.Split(' ').ToArray();

            // int.Parse throws on a non-numeric token 1; "0" leads to the non-zero-amount error.
            if (int.Parse(strArr[1]) != 0)
            {
                this.Controller.ShowWriteOffScreen();
                this.Controller.Function = this.Controller.OrderNew.AddWriteOffTender();
                if (this.Controller.IsWriteOffMode)
                {
                    // The appended token keeps its '&' characters; only the stored display value
                    // below has them turned into spaces.
                    this.Controller.Function += " " + strArr[2];
                }

                // A token "A&B" is stored as "A B".
                this.Controller.WriteOffPaymentTypeSelected = strArr[2].Replace('&', ' ');
                this.Controller.WorkingTimestampService.ResetAll();
                this.Controller.ChangeScreen(
                    "WriteOffWait "
                    + (this.Controller.OrderNew.ReceiptTotal / 100.0m).ToPriceText()
                    + " "
                    + "Ожидание списания",
                    WindowState.WriteOffWait,
                    true);
                this.Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
            }
            else
            {
                this.Controller.ErrorMsg =
                InternalMessage.NonZeroAmountRequired;
                this.Controller.ShowError(this.Controller.ErrorMsg, true);
            }
        }
    }
}
