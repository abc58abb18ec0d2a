/*
 * Cancels applied loyalty. The internal order builds the cancel command, which goes into Function
 * before the preloader step that precedes the model call.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonLoyaltyRemove : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonLoyaltyRemove(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.Function = Controller.OrderNew.InternalOrder.GetCancelApplyLoyaltyFunc();
            Controller.ChangeToPreloaderBeforeCallModel(true);
        }
        //---------------------------------------------------------------------------
    }
}
