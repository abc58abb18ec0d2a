/*
 * Turns one input on the promo modal into a controller action. The modal consumes the input first.
 * On a confirmed selection, or on a back action without input, the method builds the action, sets
 * SendUserActionToController and nulls the caller's modal through ref so it closes. Any other
 * input only calls internalViewUpdate and returns a default ActionAndState.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using System;
	using Brarovo.Front.Api.TordeNo.Common;
    using global::ViewComponent.View;

    internal class ProcessPromoModalInput
    {
        public ActionAndState Process(string modalUserAction, ref Promos promoModal, Action internalViewUpdate)
        {
            var actionAndState = new ActionAndState();

            bool isProcessInput;
            bool isBackActionWithoutInput;
            promoModal.ProcessInput(modalUserAction, out isProcessInput, out isBackActionWithoutInput);
            
            // A selection counts only when it is non-negative and the input was processed without
            // being a back action. With IsClear set, Selection 2 yields "ClearPromoAndClose 2".
            // Otherwise the result is "Назад", the same action the plain back branch sends.
            if (isProcessInput && !isBackActionWithoutInput && promoModal.Selection >= 0)
            {
                // выбрана акция
                if (promoModal.IsClear)
                {
                    const string Prefix = "ClearPromoAndClose";
                    actionAndState.ControllerUserAction = Prefix + " " + promoModal.Selection.ToString();
                    actionAndState.ComponentState = States.SendUserActionToController;
                    promoModal = null;
                }
                else
                {
                    actionAndState.ControllerUserAction = "Назад";
                    actionAndState.ComponentState = States.SendUserActionToController;
                    promoModal = null;
                }
            }
            else if (isBackActionWithoutInput)
            {
                actionAndState.ControllerUserAction = "Назад";
                actionAndState.ComponentState = States.SendUserActionToController;
                promoModal = null;
            }
            else
            {
                internalViewUpdate();
            }

            return actionAndState;
        }
    }
}
