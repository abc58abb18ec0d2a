/*
 * Shows all products in the stop list, filtered by the second space-separated token of the action,
 * and refreshes the view; an action without that token throws.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonShowAll : ButtonBase
    {
        public ButtonShowAll(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            var actionParts = this.Controller.ControllerUserAction.Split(' ');
            this.Controller.StopListService.SetStopListFilter(StopListFilterTypes.All, actionParts[1]);
            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
