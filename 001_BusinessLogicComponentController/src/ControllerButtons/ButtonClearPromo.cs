/*
 * Removes a promo code from the order being sold, using the number in the second token of the user
 * action. Negative numbers become error messages, and any order state other than Sales is refused.
 * The command for the removal is left in Controller.Function.
 */
using System;
using BusinessLogicComponent.Controller;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Удаление промокода при зажиме кнопки с его номером.
    /// </summary>
    public class ButtonClearPromo : ButtonBase
    {
        //-------------------------------------------------------------------
        public ButtonClearPromo(BusinessLogicControllerComponent controller) : base(controller) {}
        //-------------------------------------------------------------------
        public override void Action()
        {
            // For example, "X 2" gives the number 2. The second token must parse as an integer.
            string[] tmpArray = Controller.ControllerUserAction.Split(' ');
            int num = int.Parse(tmpArray[1]);
            // Negative numbers are error markers: -1 shows NoQrCodeInOrder, any other negative
            // such as -2 shows NoQrCodeForCancellation, and nothing is removed.
            if (num < 0)
            {
                Controller.ShowError(num == -1 ? InternalMessage.NoQrCodeInOrder : InternalMessage.NoQrCodeForCancellation, true);
                return;
            }
            if (Controller.OrderNew.State == OrderState.Sales)
            {
                Controller.Function = Controller.OrderNew.ClearPromo(num);
            }
            else
            {
                // Outside Sales the order state is logged and Function is left unchanged.
                Controller.Log.Info("Заказ не в состоянии продажи: {0}", Controller.OrderNew.State);
                Controller.ShowError(InternalMessage.NoCurrentOrderForButton, true);
            }
        }
        //-------------------------------------------------------------------
    }
}
