/*
 * Changes the size of an item in an order in Sales state, using token 1 of the action text; other
 * states only log. ChangeSize writes the command into Controller.Function, and a true result is
 * logged as a promotion being cancelled.
 */
using System;

using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Изменить объем"
    /// </summary>
    public class ButtonChangeSize : ButtonBase
    {
        public ButtonChangeSize(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Split runs before the state check, but token 1 is used only in Sales.
            string[] splittedCommand = Controller.ControllerUserAction.Split(' ');

            if (this.Controller.OrderNew.State == OrderState.Sales)
            {
                // This method sets no ComponentState; only Function is filled.
                if (this.Controller.OrderNew.ChangeSize(splittedCommand[1], out this.Controller.Function))
                {
                    this.Controller.Log.Info("Акция будет отменена.");
                }
            }
            else
            {
                this.Controller.Log.Info("Заказ не в состоянии продажи: {0}", this.Controller.OrderNew.State);
            }
        }
    }
}
