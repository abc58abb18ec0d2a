/*
 * Handles the cash-register choice when pre-cheque printing spans several registers.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка окнa печати пречека для магазина с несколькими кассами.
    /// </summary>
    internal class ProcessPrintChequeSelectPosReturnIsUpdate
    {
        public ActionAndState Process(
            bool needViewAction,
            ModalWindow modal,
            string modalUserAction,
            ref PrintOrderSearchParams printOrderSearchParams)
        {
            // needViewAction passes through unchanged only when the modal is not a ChoiceWindow,
            // and in that case no command is set.
            var result = new ActionAndState() { IsViewUpdate = needViewAction };
            if (modal is ChoiceWindow)
            {
                result.IsViewUpdate = false;
                // A numeric action selects a register: "2" sets SelectedCashRegisterNum to 2 and
                // asks for a screen update. Any other action becomes "PrintCheque " plus the
                // action text.
                if (int.TryParse(modalUserAction, out var val))
                {
                    printOrderSearchParams.SelectedCashRegisterNum = val;
                    result.ControllerUserAction = "UpdateScreen";
                    result.ComponentState = States.SendUserActionToController;
                }
                else
                {
                    result.ControllerUserAction = $"PrintCheque {modalUserAction}";
                    result.ComponentState = States.SendUserActionToController;
                }
            }

            return result;
        }
    }
}
