/*
 * Routes input on the sauce modal after the modal consumes it. A processed non-negative selection
 * becomes "ClearSauce" plus its index, and a back action without input just closes. In both cases
 * the caller's modal is nulled through ref and internalViewUpdate runs.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using System;

    using Brarovo.Front.Api.TordeNo.Common;
	using global::ViewComponent.View;

    internal class ProcessSauceModalInput
    {
        public ActionAndState Process(string modalUserAction, ref Sauces sauceModal, Action internalViewUpdate)
        {
            var actionAndState = new ActionAndState();

            bool isProcessInput;
            bool isBackActionWithoutInput;
            sauceModal.ProcessInput(modalUserAction, out isProcessInput, out isBackActionWithoutInput);
            
            // The selection check runs before the back check, so a processed input with selection
            // 0 sends "ClearSauce 0". Other input leaves the result at its defaults and skips the
            // view update.
            if (isProcessInput && sauceModal.selection >= 0)
            {
                // выбран соус 
                actionAndState.ControllerUserAction = "ClearSauce " + sauceModal.selection.ToString();
                actionAndState.ComponentState = States.SendUserActionToController;
                sauceModal = null;
                internalViewUpdate();
            }
            else if (isBackActionWithoutInput)
            {
                sauceModal = null;
                internalViewUpdate();
            }

            return actionAndState;
        }
    }
}
