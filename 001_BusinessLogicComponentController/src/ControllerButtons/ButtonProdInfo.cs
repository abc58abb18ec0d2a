/*
 * Returns to the previous screen and does nothing else; neither the user action text nor the order
 * is read.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonProdInfo : ButtonBase
    {
        public ButtonProdInfo(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ShowPreviousScreen();
        }
    }
}
