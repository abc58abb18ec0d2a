/*
 * Uses all the text after the action name as the search for the all-products filter. An action
 * without a space gives an empty search. Repeated spaces survive because the empty tokens are
 * joined back too, so 'X red  tea' searches 'red  tea'.
 */
using System;
using System.Linq;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonStopListKeyboardEnter : ButtonBase
    {
        public ButtonStopListKeyboardEnter(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            var actionParts = this.Controller.ControllerUserAction.Split(' ');
            this.Controller.StopListService.SetStopListFilter(StopListFilterTypes.All, string.Join(" ", actionParts.Skip(1)));
            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
