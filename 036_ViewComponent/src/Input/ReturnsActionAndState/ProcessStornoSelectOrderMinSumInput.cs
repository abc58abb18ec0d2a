/*
 * Handles keypad entry of the minimum order sum for the storno search. Id.НазадВозм resets the
 * minimum to -1, clears the pin buffer and sends "Назад". "ПинНазад", once processed, sends
 * "StornoClose". A non-blank result is stored and the controller is asked for
 * "StornoSelectOrderMaxSum", whose handler later checks the pair.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using NLog;
    using Brarovo.Front.Api.TordeNo.Common.Windows;

    internal class ProcessStornoSelectOrderMinSumInput
    {
        public ActionAndState Process(string input, PinCode pinCode, StornoFeature storno, ILogger logger)
        {
            var actionAndState = new ActionAndState();

            if (input == Id.НазадВозм.ToString())
            {
                storno.Search.StornoOrderMinSum = -1;
                logger.Info("ProcessStornoSelectOrderMinSumInput - clear input");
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
                            // int.Parse throws FormatException or OverflowException on non-numeric
                            // or out-of-range text. Whitespace-only results and input the keypad
                            // rejects send nothing.
                            storno.Search.StornoOrderMinSum = int.Parse(result);
                            actionAndState.ControllerUserAction = "StornoSelectOrderMaxSum";
                            actionAndState.ComponentState = States.SendUserActionToController;
                        }
                    }
                }
            }

            return actionAndState;
        }
    }
}
