/*
 * Cancels grill preparation for the item numbered by the second token of the user action and
 * returns to the previous screen, but only while the order is in Sales.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Отмена подготовки к филированию
    /// </summary>
    public class ButtonGrillCancel : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonGrillCancel(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            string[] tmpArray = Controller.ControllerUserAction.Split(' ');
            if (Controller.OrderNew.State == Entities.Enums.OrderState.Sales)
            {
                // CancelGrill returns the command that is stored in Function.
                Controller.Function = Controller.OrderNew.CancelGrill(int.Parse(tmpArray[1]));
                Controller.ShowPreviousScreen(false);
            }
            else
            {
                // Outside Sales nothing is cancelled and the screen is not changed.
                Controller.Log.Info("Заказ не в состоянии продажи: {@OrderState}", Controller.OrderNew.State);
            }
            // The grill multiplier goes back to -1 on both paths.
            Controller.GrillMultiplier = -1;
        }
        //---------------------------------------------------------------------------
    }
}
