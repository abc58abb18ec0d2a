/*
 * Asks the stop-list service to remove an item from the stop list. If it returns a model function,
 * the controller is handed that function; otherwise only the service's message is shown. When a
 * function and a message both come back, the message is shown first and the model call waits for
 * the view update.
 */
using Entities.DirtyModels;
using Brarovo.Front.Api.TordeNo.Common;
using System;
using Entities.Models;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonActivate : ButtonBase
    {
        public ButtonActivate(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // The service returns the function to call and reports any text to show through
            // message. An empty or whitespace function means there is nothing to call.
            string activateFunction = Controller.StopListService.ProcessRemoveFromStopListButton(out string message);

            if (!string.IsNullOrWhiteSpace(activateFunction))
            {
                Controller.Function = activateFunction;
                Controller.ComponentState = ControllerStates.CallModel;

                if (!string.IsNullOrWhiteSpace(message))
                {
                    Controller.ShowError(message, true);
                    // Replaces the CallModel state set above so the error is drawn before the
                    // model call runs.
                    Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(message))
                {
                    Controller.ShowError(message, true);
                }
            }
        }
    }
}
