/*
 * Clears StornoOrderNum and opens the StornoEnterOrderNum window, so that ButtonStornoOrderNumber
 * reads only the number typed during this visit.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using System;
    using Entities.Enums;

    public class ButtonStornoEnterOrderNum : ButtonBase
    {
        public ButtonStornoEnterOrderNum(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.StornoOrderNum = string.Empty;
            this.Controller.ChangeScreen(string.Empty, WindowState.StornoEnterOrderNum);
        }
    }

}
