/*
 * Opens the StornoSearchChoice window for a refund by order when sales are allowed, and otherwise
 * shows that an order refund is not possible. IsSalesAllowed, the same check used before opening
 * mobile orders, controls refunds too.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonRefundByOrder : ButtonBase
    {
        public ButtonRefundByOrder(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (this.Controller.IsSalesAllowed())
            {
                this.Controller.ChangeScreen(string.Empty, WindowState.StornoSearchChoice);
            }
            else
            {
                this.Controller.ShowError(InternalMessage.OrderRefundNotPossible);
            }
        }
    }
}
