/*
 * Adds an item, chosen by the integer in the second action token, to a combo already created in
 * the order; this happens only while the order is in sales state.
 */
using Brarovo.Front.Api.TordeNo.Common;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonAddItemToCreatedCombo : ButtonBase
    {
        public ButtonAddItemToCreatedCombo(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            string[] userActionArr = Controller.ControllerUserAction.Split(' ');

            if (Controller.OrderNew.State == OrderState.Sales)
            {
                // ChooseItemStr is passed by ref, so the call may change it. The token must be an
                // integer, or int.Parse throws.
                Controller.Function = Controller.OrderNew.AddItemToCreatedCombo(int.Parse(userActionArr[1]), ref Controller.ChooseItemStr);
                if (string.IsNullOrEmpty(Controller.Function))
                {
                    // With no model function to call, the controller only redraws the view.
                    Controller.ComponentState = ControllerStates.UpdateView;
                }
            }
            else
            {
                Controller.Log.Info("Заказ не в состоянии продажи: {@OrderState}", Controller.OrderNew.State);
            }
        }
    }
}
