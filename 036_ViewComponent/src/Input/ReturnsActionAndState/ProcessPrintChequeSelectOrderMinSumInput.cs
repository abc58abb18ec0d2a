/*
 * Handles the minimum-sum keypad for the pre-cheque order search. It stores the typed amount in
 * OrderMinSum once PinCode reports completion.
 */
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Ввод минимальной суммы для поиска заказа для печати пречека.
    /// </summary>
    internal class ProcessPrintChequeSelectOrderMinSumInput
    {
        public ActionAndState Process(
            string input,
            ref PrintOrderSearchParams printOrderSearchParams,
            PinCode pinCode,
            ILogger logger)
        {
            var result = new ActionAndState();
            if (input == Id.НазадВозм.ToString())
            {
                // Back clears only the minimum. The keypad buffer is also emptied, so the next
                // entry starts from nothing.
                printOrderSearchParams.OrderMinSum = null;
                logger.Info("ProcessPrintChequeSelectOrderMinSumInput - clear input");
                pinCode.ClearInput();
                result.ControllerUserAction = "Назад";
                result.ComponentState = States.SendUserActionToController;
            }
            else if (pinCode.ProcessInput(input))
            {
                var str = pinCode.GetResult();
                // A blank result keeps the previous OrderMinSum. The command then echoes the
                // finishing key as "PrintCheque " plus that key's id.
                if (!string.IsNullOrWhiteSpace(str))
                {
                    printOrderSearchParams.OrderMinSum = int.Parse(str);
                }

                result.ControllerUserAction = $"PrintCheque {input}";
                result.ComponentState = States.SendUserActionToController;
            }
            else
            {
                // Until completion, every key asks for a screen update.
                result.ControllerUserAction = "UpdateScreen";
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
