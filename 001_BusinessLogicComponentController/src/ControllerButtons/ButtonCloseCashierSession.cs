/*
 * Asks for confirmation before a logged-in cashier leaves the cash session. With no cashier logged
 * in, the button does nothing.
 */
using System;
using Entities.Enums;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработка кнопки выхода из кассовой смены.
    /// </summary>
    public class ButtonCloseCashierSession : ButtonBase
    {
        //-------------------------------------------------------------------
        public ButtonCloseCashierSession(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        //-------------------------------------------------------------------
        public override void Action()
        {
            if (Controller.CashTerminalData.IsCashierLogged)
            {
                // The flag records that the pending confirmation is for cashier unregistration.
                // The message appends the cashier's name to the confirmation text.
                Controller.UnregisterCashier = true;
                Controller.ShowConfirmMessage(
                    InternalMessage.ConfirmCashierUnregistration + Controller.CashTerminalData.CashierName,
                    Controller.WindowState != WindowState.Confirm);
            }
        }
        //-------------------------------------------------------------------
    }
}
