/*
 * Handles a cancelled default-screen change by setting the controller state to UpdateView, and
 * changes nothing else on the controller.
 */
using BusinessLogicComponent.Controller;
using Brarovo.Front.Api.TordeNo.Common;
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonChangeDefaultScreenCanceled : ButtonBase
    {
        public ButtonChangeDefaultScreenCanceled(BusinessLogicControllerComponent controller) : base(controller)
        {
        }

        public override void Action()
        {
            Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
