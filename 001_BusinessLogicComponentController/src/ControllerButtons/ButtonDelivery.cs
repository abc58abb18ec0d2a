/*
 * Switches the cash register into delivery mode and marks the order as a delivery order. This is
 * allowed only when there is no order in progress.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Заказ доставки
    public class ButtonDelivery : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonDelivery(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // New and Finished both count as no active order. Any other state, such as Sales, gets
            // the complete-first error.
            if (Controller.OrderNew.State == OrderState.New || Controller.OrderNew.State == OrderState.Finished)
            {
                Controller.CashWorkingMode = CashWorkingModes.Delivery;
                if (Controller.OrderNew.State == OrderState.Finished)
                {
                    // A finished order is replaced with a fresh OrderNew so the delivery flags are
                    // not set on the completed one.
                    Controller.OrderNew = new OrderNew(Controller);
                }
                Controller.OrderNew.IsDeliveryOrder = true;
                // FinishedDeliveryOrder is cleared so the new delivery starts unfinished.
                Controller.OrderNew.FinishedDeliveryOrder = false;
                // The receipt lines are rebuilt after the flags change. The call passes whether
                // the order is in Sales, plus the current combo and item selections by reference.
                Controller.OrderNew.UpdateReceiptLines(Controller.OrderNew.State == OrderState.Sales, false, null, ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);//обновляем строки чека
                Controller.AdditionalScreen = string.Empty;
                Controller.ComponentState = ControllerStates.UpdateView;
                // -1 is the no-multiplier value that other handlers test with Multiplier > -1.
                Controller.Multiplier = -1;
            }
            else
            {
                Controller.ShowError(InternalMessage.ActiveOrderExistsCompleteFirst, true);
            }
        }
        //---------------------------------------------------------------------------
    }
}
