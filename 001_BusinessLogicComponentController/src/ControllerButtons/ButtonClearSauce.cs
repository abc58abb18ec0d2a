/*
 * Removes sauces from the order being sold, using the entered multiplier and the sauce number from
 * the second token of the user action, and reports any error id that the order returns.
 */
using System;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Удаление одного соуса при зажиме кнопки с его номером.
    /// </summary>
    public class ButtonClearSauce : ButtonBase
    {
        //-------------------------------------------------------------------
        public ButtonClearSauce(BusinessLogicControllerComponent controller) : base(controller) {}
        //-------------------------------------------------------------------
        public override void Action()
        {
            string[] tmpArray = Controller.ControllerUserAction.Split(' ');
            if (Controller.OrderNew.State == OrderState.Sales)
            {
                // A multiplier of -1 means none was entered, and it becomes 0 here before being
                // passed to ClearSauces.
                int multiplier = Controller.Multiplier > -1 ? Controller.Multiplier : 0;
                Controller.Function = Controller.OrderNew.ClearSauces(multiplier, int.Parse(tmpArray[1]), out string errorId);
                // A non-blank error id sets EditingError and is shown as the error text. The
                // command returned in Function is kept either way.
                if (!string.IsNullOrWhiteSpace(errorId))
                {
                    Controller.EditingError = true;
                    Controller.ShowError(errorId, true);
                }
                // Reset to -1 so the next button does not reuse this multiplier. Outside Sales the
                // multiplier is left as it was.
                Controller.Multiplier = -1;
            }
            else
            {
                Controller.Log.Info("Заказ не в состоянии продажи: {@OrderState}", Controller.OrderNew.State);
                Controller.ShowError(InternalMessage.NoCurrentOrderForButton, true);
            }
        }
        //-------------------------------------------------------------------
    }
}
