using System;

using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Отменить заказ" при режиме продажи со скидкой на питание сотрудников 
    /// </summary>
    public class ButtonCancelEfc : ButtonBase
    {
        public ButtonCancelEfc(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Employee food mode clears the items; outsource discount mode deletes the whole order. In
        /// any other mode only the view is redrawn.
        /// </summary>
        public override void Action()
        {
            // Блокировка очищения активного заказа в режиме продажи со скидкой на питание сотрудников
            if (this.Controller.IsEmployeeFoodMode)
            {
                this.Controller.OrderNew.DeleteAllItems(out this.Controller.Function);

                if (!string.IsNullOrWhiteSpace(this.Controller.Function))
                {
                    // Mode exit is postponed until the model finishes deleting the items.
                    this.Controller.IsEmployeeFoodModeExitAfterEditSession = true;
                    this.Controller.ComponentState = ControllerStates.CallModel;
                }
                else
                {
                    // With nothing to delete, the mode is left immediately.
                    this.Controller.ExitEmployeeFoodMode();

                    // Если заказ не пустой то выходим сразу на продажи, т.к. возможена ситуация что заказ уже был сохранен
                    // на быстрых ресурсах - DeleteAllItem в этом случае не помогает
                    if (this.Controller.OrderNew.State != OrderState.New)
                    {
                        this.Controller.FinishOrder();
                        this.Controller.Function = this.Controller.OrderNew.DeleteOrder(false);
                        this.Controller.ComponentState = ControllerStates.CallModel;
                    }
                    else
                    {
                        // The receipt is redrawn while ComboSelected and Selected stay in place as
                        // references.
                        this.Controller.OrderNew.UpdateReceiptLines(
                            this.Controller.OrderNew.State == OrderState.Sales,
                            false,
                            null,
                            ref this.Controller.OrderNew.ComboSelected,
                            ref this.Controller.OrderNew.Selected);
                        this.Controller.ComponentState = ControllerStates.UpdateView;
                    }
                }
                
                return;
            }

            if (this.Controller.OrderNew.IsOutsourceDiscountMode)
            {
                // Function from DeleteAllItems is overwritten, so only DeleteOrder runs.
                this.Controller.OrderNew.DeleteAllItems(out this.Controller.Function);
                this.Controller.Function = this.Controller.OrderNew.DeleteOrder(false);
                this.Controller.FinishOrder();
                this.Controller.ResetScreens();
                this.Controller.ComponentState = ControllerStates.CallModel;

                return;
            }

            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
