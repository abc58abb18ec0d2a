/*
 * Applies loyalty to the order. The internal order builds the apply command, which is stored in
 * Function before the switch to the preloader ahead of the model call.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonLoyaltyApply : ButtonBase
    {
        public ButtonLoyaltyApply(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.Function = Controller.OrderNew.InternalOrder.GetApplyLoyaltyFunc();
            Controller.ChangeToPreloaderBeforeCallModel(true);
        }
        //---------------------------------------------------------------------------
    }
}
