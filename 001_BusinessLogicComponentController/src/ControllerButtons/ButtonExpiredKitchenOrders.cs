/*
 * Requests the expired kitchen orders by storing a fixed command with a trailing space and no
 * argument, then switching to the preloader before the model call.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonExpiredKitchenOrders : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonExpiredKitchenOrders(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.Function = "GetExpiredKitchenOrders ";
            Controller.ChangeToPreloaderBeforeCallModel(true);
        }
        //---------------------------------------------------------------------------
    }
}
