/*
 * Uses the shared ProcessStornoWriteOffInput parser to pick the payment kind for a refunded
 * product. Any non-null choice is stored in storno.IsCash at once. A processed input sends
 * "StornoProductSetPayment" with that value, a back action sends "Назад", and everything else asks
 * for "UpdateScreen".
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using Brarovo.Front.Api.TordeNo.Common.Windows;
    using global::ViewComponent.Input.SimpleNonState;

    internal class ProcessStornoProductSelectPaymentInputReturnIsUpdate
    {
        public ActionAndState Process(string modalUserAction, StornoFeature storno)
        {
            var actionAndState = new ActionAndState();

            bool isProcessInput;
            bool isBackActionWithoutInput;
            bool? isCash;
            new ProcessStornoWriteOffInput().Process(modalUserAction, out isProcessInput, out isBackActionWithoutInput, out isCash);
            if (isCash != null)
            {
                storno.IsCash = (bool)isCash;
            }

            if (isProcessInput)
            {
                // A bool formats as "True" or "False", so a cash choice gives
                // "StornoProductSetPayment True". IsCash is reset to true only after the text is
                // built, here and on back, so the next use starts from true.
                actionAndState.ControllerUserAction = string.Format("StornoProductSetPayment {0}", storno.IsCash);
                actionAndState.ComponentState = States.SendUserActionToController;
                storno.IsCash = true;
            }
            else if (isBackActionWithoutInput)
            {
                actionAndState.ControllerUserAction = "Назад";
                actionAndState.ComponentState = States.SendUserActionToController;
                storno.IsCash = true;
            }
            else // update
            {
                actionAndState.ControllerUserAction = "UpdateScreen";
                actionAndState.ComponentState = States.SendUserActionToController;
            }

            return actionAndState;
        }
    }
}
