/*
 * Requests cashier information for the stored badge id, or goes back to the previous screen when
 * there is none.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonGetCashierInfo : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonGetCashierInfo(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // A null, empty or whitespace-only badge id counts as none.
            if (!string.IsNullOrWhiteSpace(Controller.CashierBadgeId))
            {
                // The command is "GetCashierInfo " followed by the badge id, for example
                // "GetCashierInfo A1".
                Controller.Function = "GetCashierInfo " + Controller.CashierBadgeId;
                Controller.ComponentState = ControllerStates.CallModel;
            }
            else
            {
                Controller.ShowPreviousScreen(false);
            }
        }
        //---------------------------------------------------------------------------
    }
}
