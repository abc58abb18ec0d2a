/*
 * Returns the stop list filter to stopped products only, with an empty search text, then refreshes
 * the view; the action text is not read.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonStopListEsc : ButtonBase
    {
        public ButtonStopListEsc(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.StopListService.SetStopListFilter(StopListFilterTypes.Stop, string.Empty);
            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
