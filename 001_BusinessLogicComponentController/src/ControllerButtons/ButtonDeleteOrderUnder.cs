/*
 * Deletes all items of the current order and then the order, like ButtonDeleteOrderAll, but it
 * does not reset the screens and switches to CallModel only when a command was produced.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Удаление всех позиций и самого заказа
    public class ButtonDeleteOrderUnder : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonDeleteOrderUnder(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.OrderNew.DeleteAllItems(out Controller.Function);
            if (string.IsNullOrEmpty(Controller.Function))
            {
                Controller.Function = Controller.OrderNew.DeleteOrder();
            }
            // If both calls leave Function empty, the controller state is left unchanged.
            if (!string.IsNullOrEmpty(Controller.Function))
            {
                Controller.ComponentState = ControllerStates.CallModel;
            }
            // Set back to -1, the no-multiplier value, in every case.
            Controller.Multiplier = -1;
        }
    }
}
