/*
 * While the order is in the sales state, asks the order to skip the current item of the combo
 * being built. ChooseItemStr is passed by reference and may be updated. Outside the sales state
 * the request is only logged at info level.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using System;
    using Entities.Enums;
    using global::Brarovo.Front.Api.TordeNo.Common;
    using global::Brarovo.Front.Api.TordeNo.Common.Enums;

    public class ButtonSkipItemToCreatedCombo : ButtonBase
    {
        public ButtonSkipItemToCreatedCombo(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (this.Controller.OrderNew.State == OrderState.Sales)
            {
                this.Controller.Function = this.Controller.OrderNew.SkipItemToCreatedCombo(ref this.Controller.ChooseItemStr);
                // An empty command needs only a redraw; a non-empty command is left in Function,
                // and no state is set here.
                if (string.IsNullOrEmpty(this.Controller.Function))
                {
                    this.Controller.ComponentState = ControllerStates.UpdateView;
                }
            }
            else
            {
                this.Controller.Log.Info("Заказ не в состоянии продажи: {@OrderState}", this.Controller.OrderNew.State);
            }
        }
    }

}
