/*
 * Handles the maximum-sum keypad used to search orders for pre-cheque printing. The back key
 * clears the sum and the keypad and returns to the previous step. Other keys go to PinCode. When
 * PinCode reports completion, the typed value becomes OrderMaxSum and is checked against
 * OrderMinSum before the search command is built.
 */
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Ввод максимальной суммы для поиска заказа для печати пречека.
    /// </summary>
    internal class ProcessPrintChequeSelectOrderMaxSumInput
    {
        public ActionAndState Process(
            string input,
            ref PrintOrderSearchParams printOrderSearchParams,
            PinCode pinCode,
            ref string errorMsg,
            ILogger logger)
        {
            var result = new ActionAndState();
            if (input == Id.НазадВозм.ToString())
            {
                printOrderSearchParams.OrderMaxSum = null;
                logger.Info("ProcessPrintChequeSelectOrderMaxSumInput - clear input");
                pinCode.ClearInput();
                result.ControllerUserAction = "Назад";
                result.ComponentState = States.SendUserActionToController;
            }
            else
            {
                // The key is fed to PinCode before the "ПинНазад" check, so the completion flag
                // already reflects this key.
                bool needAction = pinCode.ProcessInput(input);
                if (input == Id.ПинНазад.ToString())
                {
                    // This command survives only if the completion branch below does not overwrite
                    // it with a parsed value.
                    result.ControllerUserAction = $"PrintCheque {Id.ПинНазад}";
                    result.ComponentState = States.SendUserActionToController;
                }

                if (needAction)
                {
                    var str = pinCode.GetResult();
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        printOrderSearchParams.OrderMaxSum = int.Parse(str);
                        // Both sums are nullable, and with OrderMinSum null the comparison is
                        // false, so the search proceeds. Min 500 with max 300 gives the error. Min
                        // 300 with max 500 sends the command from ToCommand.
                        if (printOrderSearchParams.OrderMaxSum < printOrderSearchParams.OrderMinSum)
                        {
                            errorMsg = InternalMessage.MinOrderAmountLessThanMax;
                            result.ControllerUserAction = $"StornoCloseWithError {errorMsg}";
                        }
                        else
                        {
                            result.ControllerUserAction = printOrderSearchParams.ToCommand();
                        }
                    }

                    // A blank result still sets this state, with whatever action was set above,
                    // possibly none.
                    result.ComponentState = States.SendUserActionToController;
                }
            }

            return result;
        }
    }
}
