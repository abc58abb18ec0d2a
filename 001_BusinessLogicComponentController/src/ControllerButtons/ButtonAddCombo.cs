/*
 * Adds a combo to the current order from a space-separated user action: the second token is the
 * combo code and the optional third token is the size code. A new or finished order is only
 * switched into sales state on this press. An order already in sales gets the combo added using
 * the pending multiplier, and any other state is only logged. The multiplier is reset to -1 after
 * each attempt in sales state, and the additional screen is cleared in every branch.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonAddCombo : ButtonBase
    {
        public ButtonAddCombo(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        private void AddingCombo()
        {
            // The second token must exist, or indexing it below throws. A missing third token
            // leaves the size to the fallback.
            string[] userActionArr = Controller.ControllerUserAction.Split(' ');

            if (Controller.OrderNew.State == OrderState.New || Controller.OrderNew.State == OrderState.Finished)
            {
                // Only fetches the function that moves the order into sales; the combo itself is
                // not added on this press.
                Controller.Function = Controller.SetSalesStateNewAndGetFunc(false, false, true, false);
                Controller.GoSubTotalIfNoErrors = string.Empty;
            }
            else if (Controller.OrderNew.State == OrderState.Sales)
            {
                string sizeCode = string.Empty;
                if (userActionArr.Length > 2)
                {
                    sizeCode = userActionArr[2];
                }

                if (string.IsNullOrEmpty(sizeCode))
                {
                    // Uses the configured middle size when the size token is missing or empty.
                    sizeCode = Controller.Settings.Size.Middle;
                }

                // -1 means no multiplier was entered, giving singleCombo false and quantity 1. A
                // multiplier of 3 gives singleCombo true and quantity 3.
                bool singleCombo = Controller.Multiplier != -1;
                int quantity = Controller.Multiplier > -1
                    ? Controller.Multiplier
                    : 1;
                if (!Controller.OrderNew.AddCombo(userActionArr[1], singleCombo, quantity, sizeCode, out Controller.Function))
                {
                    Controller.ShowError(InternalMessage.CannotAssembleCombo, true);
                    // Removes the order if the failed add left it empty.
                    Controller.DeleteOrderIfEmpty();
                }

                Controller.Multiplier = -1;
            }
            else
            {
                Controller.Log.Info("Заказ не в состоянии продажи: {0}", Controller.OrderNew.State);
            }

            Controller.AdditionalScreen = string.Empty;
            Controller.OrderNew.IsModificatorScreenClosed = false;
        }

        public override void Action()
        {
            // The add runs only when sales are allowed; otherwise the controller's sales error
            // text is shown.
            if (Controller.IsSalesAllowed())
            {
                AddingCombo();
            }
            else
            {
                Controller.ShowError(Controller.GetSalesErrorMessage(), true);
            }
        }
    }
}
