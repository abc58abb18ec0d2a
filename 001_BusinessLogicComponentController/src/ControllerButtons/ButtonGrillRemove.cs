/*
 * Removes grilling from the order item numbered by the second token of the user action, only while
 * the order is in Sales.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Удаление филирования из позиции при зажиме кнопки
    public class ButtonGrillRemove : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonGrillRemove(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            string[] tmpArray = Controller.ControllerUserAction.Split(' ');
            if (Controller.OrderNew.State == Entities.Enums.OrderState.Sales)
            {
                // ClearGrill returns the command stored in Function. Unlike ButtonGrillCancel, the
                // screen stays where it is.
                Controller.Function = Controller.OrderNew.ClearGrill(int.Parse(tmpArray[1]));
            }
            else
            {
                Controller.Log.Info("Заказ не в состоянии продажи: {@OrderState}", Controller.OrderNew.State);
            }
            // Reset to -1 whether or not the order was in Sales.
            Controller.GrillMultiplier = -1;
        }
        //---------------------------------------------------------------------------
    }
}
