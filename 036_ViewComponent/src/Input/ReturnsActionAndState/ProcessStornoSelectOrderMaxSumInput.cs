/*
 * Handles keypad entry of the maximum order sum for the storno search; the min-sum handler sends
 * "StornoSelectOrderMaxSum" once its own value is stored. A non-blank result is parsed into
 * storno.Search.StornoOrderMaxSum and checked against the minimum. A valid range sends
 * storno.Search.ToCommand(). An inverted range sets errorMsg through ref and sends it after
 * "StornoCloseWithError ". A blank result sends nothing.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using NLog;
    using Brarovo.Front.Api.TordeNo.Common;
    using Brarovo.Front.Api.TordeNo.Common.Windows;

    internal class ProcessStornoSelectOrderMaxSumInput
    {
        public ActionAndState Process(string input, PinCode pinCode, StornoFeature storno, ref string errorMsg, ILogger logger)
        {
            var actionAndState = new ActionAndState();

            if (input == Id.НазадВозм.ToString())
            {                
                // The back button writes -1 into the maximum and clears the pin buffer, so a later
                // range check compares against -1 unless a value is entered again.
                storno.Search.StornoOrderMaxSum = -1;
                logger.Info("ProcessStornoSelectOrderMaxSumInput - clear input");
                pinCode.ClearInput();

                actionAndState.ControllerUserAction = "Назад";
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else
            {
                if (pinCode.ProcessInput(input))
                {
                    if (input == "ПинНазад")
                    {
                        actionAndState.ControllerUserAction = "StornoClose";
                        actionAndState.ComponentState = States.SendUserActionToController;
                    }
                    else
                    {
                        var result = pinCode.GetResult();
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            // int.Parse throws on text that is not a whole number within Int32
                            // range, so the keypad result must hold digits only. Example: min 500
                            // and max 300 gives 300 < 500 and takes the error path, while max 500
                            // with min 500 passes. When either sum is null, the range counts as
                            // valid.
                            storno.Search.StornoOrderMaxSum = int.Parse(result);
                            if (storno.Search.StornoOrderMaxSum < storno.Search.StornoOrderMinSum
                                && storno.Search.StornoOrderMaxSum.HasValue
                                && storno.Search.StornoOrderMinSum.HasValue)
                            {
                                errorMsg = InternalMessage.MinOrderAmountLessThanMax;
                                actionAndState.ControllerUserAction = "StornoCloseWithError " + errorMsg;
                                actionAndState.ComponentState = States.SendUserActionToController;
                            }
                            else
                            {
                                actionAndState.ControllerUserAction = storno.Search.ToCommand();
                                actionAndState.ComponentState = States.SendUserActionToController;
                            }
                        }
                    }
                }
            }

            return actionAndState;
        }
    }
}
