/*
 * Starts a new order through SetSalesStateNewAndGetFunc with the flags false, false, true, true.
 * This happens only when the current order is new and the terminal is not in delivery mode;
 * otherwise the user is told to complete the active order first.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using Entities.Enums;
    using Brarovo.Front.Api.TordeNo.Common;

    public class ButtonOutsourceEat : ButtonBase
    {
        public ButtonOutsourceEat(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            bool isNewOrders = this.Controller.OrderNew.State == OrderState.New
                            || this.Controller.OrderNew.State == OrderState.New;
            // Delivery mode blocks the action even when the order is new.
            if (!isNewOrders || this.Controller.IsDeliveryMode)
            {
                this.Controller.ShowError(InternalMessage.ActiveOrderExistsCompleteFirst);
                return;
            }

            // The returned command is run by the model once CallModel is set below.
            this.Controller.Function = this.Controller.SetSalesStateNewAndGetFunc(false, false, true, true);
            this.Controller.GoSubTotalIfNoErrors = string.Empty;
            this.Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
