/*
 * Drives the write-off payment-type picker. ProcessWriteOffSelectPaymentTypeInput reports OK,
 * back, or the next name to highlight from writeOffPaymentTypes, and the current choice lives in
 * the caller's writeOffPaymentTypeSelected through ref. OK sends "WriteOffProducts" with the
 * choice, back sends "StornoClose", and moving the highlight stores the new name. Every non-final
 * case asks for "UpdateScreen".
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using System.Collections.Generic;

    using global::ViewComponent.Input.SimpleNonState;

    internal class ProcessWriteOffSelectTypeInputReturnIsUpdate
    {
        public ActionAndState Process(string modalUserAction, List<string> writeOffPaymentTypes, ref string writeOffPaymentTypeSelected)
        {
            var actionAndState = new ActionAndState();

            bool isOkButtonInput;
            bool isBackActionWithoutInput;
            string nextSelectedName;
            new ProcessWriteOffSelectPaymentTypeInput().Process(writeOffPaymentTypes, modalUserAction, out isOkButtonInput, out isBackActionWithoutInput, out nextSelectedName);
            if (isOkButtonInput)
            {
                // When OK arrives before any type was picked, the first list entry becomes the
                // choice, so the list must not be empty here. With types A and B and nothing
                // selected, the command is "WriteOffProducts A".
                if (string.IsNullOrEmpty(writeOffPaymentTypeSelected))
                {
                    // 280316: Вынужденный хардкод, не могу прочитать кнопочки
                    writeOffPaymentTypeSelected = writeOffPaymentTypes[0];
                }

                actionAndState.ControllerUserAction = "WriteOffProducts " + writeOffPaymentTypeSelected;
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (isBackActionWithoutInput)
            {
                actionAndState.ControllerUserAction = "StornoClose";
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (!string.IsNullOrEmpty(nextSelectedName))
            {
                writeOffPaymentTypeSelected = nextSelectedName;
                actionAndState.ControllerUserAction = "UpdateScreen";
                actionAndState.ComponentState = States.SendUserActionToController;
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
