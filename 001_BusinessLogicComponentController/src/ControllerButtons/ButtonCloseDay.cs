/*
 * Handles closing the fiscal day. It reports a day that is already closed, asks for confirmation
 * when no cashier is logged in, and does nothing while a cashier is still logged in.
 */
using Entities.Enums;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработка кнопки закрытия фискального дня.
    /// </summary>
    public class ButtonCloseDay : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonCloseDay(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // A CashRegisterStatus of 0 is the value this handler reports as the fiscal day
            // already being closed.
            if (Controller.CashTerminalData.CashRegisterStatus == 0)
            {
                Controller.ShowError(InternalMessage.FiscalDayAlreadyClosed, true);
                return;
            }
            else if (!Controller.CashTerminalData.IsCashierLogged)
            {
                // Marks the pending confirmation as a day close before the confirmation message is
                // shown.
                Controller.CloseDayFr = true;
                Controller.ShowConfirmMessage(InternalMessage.ConfirmCloseDay, Controller.WindowState != WindowState.Confirm);
            }
        }
        //---------------------------------------------------------------------------
    }

}
