/*
 * Confirms a past-order refund once the write-off mode is chosen. The shared
 * ProcessStornoWriteOffInput parser updates storno.IsWriteOff when it yields a value. A processed
 * input builds one action string from ShowPaymentWaitModal's text followed by the refund command.
 * Back sends the name of Id.Назад, and anything else requests "UpdateScreen".
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using System.Globalization;

    using Brarovo.Front.Api.TordeNo.Common.Windows;

    using global::ViewComponent.Input.SimpleNonState;

    internal class ProcessStornoWriteOffModeSelectionInputReturnIsUpdate
    {
        public ActionAndState Process(
            string modalUserAction,
            StornoFeature storno,
            ref string waitingMsg,
            ref string paymentSum)
        {
            const int PennyPerRub = 100;

            var actionAndState = new ActionAndState();

            bool isProcessInput;
            bool isBackActionWithoutInput;
            bool? isWriteOff;
            new ProcessStornoWriteOffInput().Process(modalUserAction, out isProcessInput, out isBackActionWithoutInput, out isWriteOff);
            if (isWriteOff != null)
            {
                storno.IsWriteOff = (bool)isWriteOff;
            }

            if (isProcessInput)
            {
                // ResultSum is scaled by PennyPerRub and truncated to int, so a sum of 250 becomes
                // 25000. A missing SelectedOrder gives 0.
                var amount = (int)((storno.SelectedOrder?.ResultSum ?? 0) * PennyPerRub);
                actionAndState.ControllerUserAction = string.Empty;
                // ShowPaymentWaitModal receives the amount, the wait text and both ref strings,
                // and its returned text is prepended to the refund command.
                actionAndState.ControllerUserAction += new ShowPaymentWaitModal().Process(amount, "Идет возмещение заказа", ref waitingMsg, ref paymentSum);
                // Produces "StornoPastOrderRefundIsWriteOff |number|close time|True" or "False",
                // with the close time formatted dd/MM/yyyy HH:mm:ss in the invariant culture. When
                // SelectedOrder is null, the number and time segments are empty.
                actionAndState.ControllerUserAction +=
                    "StornoPastOrderRefundIsWriteOff " +
                    string.Format("|{0}", storno.SelectedOrder?.Number) 
                    + "|" + 
                    storno.SelectedOrder?.CloseTime.ToString(
                            "dd/MM/yyyy HH:mm:ss",
                            CultureInfo.InvariantCulture) +
                    string.Format("|{0}", storno.IsWriteOff);
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (isBackActionWithoutInput)
            {
                actionAndState.ControllerUserAction = Id.Назад.ToString();                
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
