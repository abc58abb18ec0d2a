/*
 * Opens the ChooseMainDisplay window with an empty screen name; the class is internal, so only its
 * own assembly can create it.
 */
using System;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    internal class ButtonSetMainDisplay : ButtonBase
    {
        public ButtonSetMainDisplay(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ChangeScreen(string.Empty, WindowState.ChooseMainDisplay);
        }
    }
}
