/*
 * Calls the controller's ButtonShowHideCode with true only when the action is exactly the name of
 * the ПокКодПрод id, and with false for any other action text.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonShowHideCode : ButtonBase
    {
        public ButtonShowHideCode(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ButtonShowHideCode(this.Controller.ControllerUserAction == Id.ПокКодПрод.ToString());
        }
    }
}
