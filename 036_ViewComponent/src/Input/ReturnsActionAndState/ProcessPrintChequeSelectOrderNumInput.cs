/*
 * Handles the order-number keypad for the pre-cheque search in the same pattern as the sum
 * keypads. The result is stored as text in printCheque.OrderNum.
 */
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Ввод номера заказа для печати пречека.
    /// </summary>
    internal class ProcessPrintChequeSelectOrderNumInput
    {
        public ActionAndState Process(
            string input,
            PrintChequeFeature printCheque,
            PinCode pinCode,
            ILogger logger)
        {
            var result = new ActionAndState();
            if (input == Id.НазадВозм.ToString())
            {
                // Back empties both the stored number and the keypad buffer before returning to
                // the previous step.
                printCheque.OrderNum = string.Empty;
                logger.Info("ProcessPrintChequeSelectOrderNumInput - clear input");
                pinCode.ClearInput();
                result.ControllerUserAction = "Назад";
                result.ComponentState = States.SendUserActionToController;
            }
            else if (pinCode.ProcessInput(input))
            {
                var str = pinCode.GetResult();
                // The number is kept as a string, and a blank result leaves the previous OrderNum.
                // The command echoes the finishing key.
                if (!string.IsNullOrWhiteSpace(str))
                {
                    printCheque.OrderNum = str;
                }

                result.ControllerUserAction = $"PrintCheque {input}";
                result.ComponentState = States.SendUserActionToController;
            }
            else
            {
                // Keys that do not finish entry only request a screen update.
                result.ControllerUserAction = "UpdateScreen";
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
