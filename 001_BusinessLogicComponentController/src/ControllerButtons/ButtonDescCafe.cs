/*
 * Leaves the cafe screen for sales mode by returning to the previous screen. No order state or
 * mode flag is changed here, so the previous screen alone decides where the user lands.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Выход из кафе в режим продажи
    public class ButtonDescCafe : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonDescCafe(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.ShowPreviousScreen(false);
        }
        //---------------------------------------------------------------------------
    }
}
