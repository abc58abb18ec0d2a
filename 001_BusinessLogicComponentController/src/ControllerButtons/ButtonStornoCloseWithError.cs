/*
 * Shows an error built from the action text with every 'StornoCloseWithError' removed and the
 * result trimmed, so 'StornoCloseWithError Not found' shows 'Not found'.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonStornoCloseWithError : ButtonBase
    {
        public ButtonStornoCloseWithError(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ShowError(this.Controller.ControllerUserAction.Replace("StornoCloseWithError", "").Trim());
        }
    }

}
