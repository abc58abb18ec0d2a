/*
 * Searches for orders by the entered number through the model, behind the preloader, and passes
 * the partial-number search setting as the last token. A blank number is only logged.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using Entities.Enums;

    public class ButtonStornoOrderNumber : ButtonBase
    {
        public ButtonStornoOrderNumber(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (!string.IsNullOrWhiteSpace(this.Controller.StornoOrderNum))
            {
                // For example, number 57 with partial search enabled gives
                // 'StornoFindOrdersByOrderNum 57 True'.
                this.Controller.Function = "StornoFindOrdersByOrderNum " + this.Controller.StornoOrderNum + " " + this.Controller.Settings.Common.StornoPartialNumberSearchEnabled.ToString();
                this.Controller.ChangeToPreloaderBeforeCallModel();
            }
            else
            {
                this.Controller.Log.Info("stornoOrderNum не должен быть пустым.");
            }
        }
    }

}
