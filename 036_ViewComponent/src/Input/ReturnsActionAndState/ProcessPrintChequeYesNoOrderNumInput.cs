/*
 * After yes in the confirmation dialog, asks the controller to print the pre-cheque of the chosen
 * past order. After no, it asks to go back.
 */
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Globalization;
using ViewComponent.Input.SimpleNonState;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Печать пречека выбранного/именованного заказа.
    /// </summary>
    internal class ProcessPrintChequeYesNoOrderNumInput
    {
        public ActionAndState Process(string modalUserAction, PastOrderDto printChequeSelectedOrderDto)
        {
            var result = new ActionAndState();
            new SimpleNonState.ProcessYesNoInput().Process(modalUserAction, out bool needYes, out bool needNo);
            if (needYes)
            {
                // Fields are joined with '|': the order number, the close time, and the boolean
                // false, which interpolates as "False". The close time is formatted as
                // day/month/year with 24-hour time in the invariant culture, so the slashes stay
                // literal.
                result.ControllerUserAction = $"PrintCashMemoChequeOrderProducts " +
                        $"|{printChequeSelectedOrderDto.Number}" +
                        $"|{printChequeSelectedOrderDto?.CloseTime.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture)}" +
                        $"|{false}";
            }
            else if (needNo)
            {
                result.ControllerUserAction = Id.Назад.ToString();
            }

            // The state is set on every path, even when neither yes nor no was pressed and no
            // action was chosen.
            result.ComponentState = States.SendUserActionToController;
            return result;
        }
    }
}
