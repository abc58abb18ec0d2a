/*
 * Handles navigation and choice in the list of orders for pre-cheque printing.
 * ProcessPrintChequeSelectionInput reads the key together with printCheque and reports select or
 * escape. The highlighted row of a ChoiceWindow is then synced. A confirmed order, escape or back
 * becomes a PrintCheque command, and each of these three resets SelectedOrderIndex to 0.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;
using ViewComponent.Input.SimpleNonState;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Выбор заказа для печати пречека.
    /// </summary>
    internal class ProcessPrintChequeOrderSelectionInput
    {
        public ActionAndState Process(string input, ModalWindow modal, PrintChequeFeature printCheque)
        {
            var result = new ActionAndState();
            var processPrintChequeSelectionInput = new ProcessPrintChequeSelectionInput();
            processPrintChequeSelectionInput.Process(input, out var needSelect, out var needEsc, printCheque);
            if (modal is ChoiceWindow window)
            {
                // SelectedPosition is set one above the index, so index 0 highlights position 1.
                window.SelectedPosition = printCheque.SelectedOrderIndex + 1;
            }
            if (needSelect)
            {
                // With no orders, or with the index past the end, confirm sends no command. The
                // state is still set to SendUserActionToController while ControllerUserAction
                // stays unset.
                if (printCheque.Orders.Length != 0 && printCheque.Orders.Length > printCheque.SelectedOrderIndex)
                {
                    printCheque.SelectedOrder = printCheque.Orders[printCheque.SelectedOrderIndex];
                    // OrderNum keeps the chosen order's number as text alongside SelectedOrder.
                    printCheque.OrderNum = printCheque.SelectedOrder.Number.ToString();
                    result.ControllerUserAction = $"PrintCheque {Id.Печать}";
                }
                printCheque.SelectedOrderIndex = 0;
                result.ComponentState = States.SendUserActionToController;
            }
            else if (needEsc)
            {
                printCheque.SelectedOrderIndex = 0;
                result.ControllerUserAction = $"PrintCheque {Id.Выход}";
                result.ComponentState = States.SendUserActionToController;
            }
            else if (input == Id.Назад.ToString())
            {
                printCheque.SelectedOrderIndex = 0;
                result.ControllerUserAction = $"PrintCheque {Id.Назад}";
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
