/*
 * Handles input on the default-screen selection window. Once the window reports processed input,
 * its Selection goes to the controller as "ChangeDefaultScreen" plus the selection. A back action
 * without input sends the name of Id.Назад. Both branches null the caller's window through ref.
 * Other input returns a default ActionAndState and leaves the window reference in place.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using Brarovo.Front.Api.TordeNo.Common;
    using Brarovo.Front.Api.TordeNo.Common.Windows;

    internal class ProcessScreenSelectionInput
    {
        public ActionAndState Process(string modalUserAction, ref ScreenSelection screenSelection)
        {
            var actionAndState = new ActionAndState();

            bool isProcessInput;
            bool isBackActionWithoutInput;
            screenSelection.ProcessInput(modalUserAction, out isProcessInput, out isBackActionWithoutInput);
            
            if (isProcessInput)
            {
                actionAndState.ControllerUserAction = "ChangeDefaultScreen " + screenSelection.Selection;                
                actionAndState.ComponentState = States.SendUserActionToController;
                screenSelection = null;
            }
            else if (isBackActionWithoutInput)
            {
                screenSelection = null;
                actionAndState.ControllerUserAction = Id.Назад.ToString();
                actionAndState.ComponentState = States.SendUserActionToController;
            }

            return actionAndState;
        }
    }
}
