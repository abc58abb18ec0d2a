/*
 * Requests deletion of hung orders by storing a fixed command and switching to the preloader
 * before the model call.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Обработка заявки на удаление зависших заказов
    public class ButtonDeleteHungOrders : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonDeleteHungOrders(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // The command ends with a space and carries no argument, unlike "GetCashierInfo " plus
            // a badge id, which is built in ButtonGetCashierInfo.
            Controller.Function = "DeleteHungOrders ";
            Controller.ChangeToPreloaderBeforeCallModel(true);
        }
        //---------------------------------------------------------------------------
    }
}
