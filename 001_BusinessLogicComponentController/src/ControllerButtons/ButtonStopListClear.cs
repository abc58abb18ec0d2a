/*
 * Resets the stop list filter to show all products with an empty search text and refreshes the
 * view; the action text is not read.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonStopListClear : ButtonBase
    {
        public ButtonStopListClear(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.StopListService.SetStopListFilter(StopListFilterTypes.All, string.Empty);
            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
