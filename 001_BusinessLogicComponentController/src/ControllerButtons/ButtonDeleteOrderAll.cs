/*
 * Resets the screens, then deletes every item of the current order and after that the order
 * itself.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Удаление всех позиций и самого заказа
    public class ButtonDeleteOrderAll : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonDeleteOrderAll(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.ResetScreens();
            Controller.OrderNew.DeleteAllItems(out Controller.Function);
            // When DeleteAllItems leaves Function null or empty, the command from DeleteOrder is
            // used instead. A non-empty item command is kept as it is.
            if (string.IsNullOrEmpty(Controller.Function))
            {
                Controller.Function = Controller.OrderNew.DeleteOrder();
            }
            // Set in every case, even when both calls leave Function empty.
            Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
