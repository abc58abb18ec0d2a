/*
 * Feeds order-number keypad input into pinCode and reports the outcome to the controller, storing
 * an accepted number in storno.OrderNum. The Id.НазадВозм button is handled before the keypad ever
 * sees the input. "ПинНазад" and a non-blank result both finish the entry, while a blank result
 * only asks for "UpdateScreen".
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using NLog;
    using Brarovo.Front.Api.TordeNo.Common.Windows;

    internal class ProcessStornoOrderInput
    {
        public ActionAndState Process(string input, StornoFeature storno, PinCode pinCode, ILogger logger)
        {
            var actionAndState = new ActionAndState();

            // The input is compared with the enum member's name, so it must equal "НазадВозм"
            // exactly. Clearing both storno.OrderNum and the pin buffer means the next entry
            // starts empty.
            if (input == Id.НазадВозм.ToString())
            {
                storno.OrderNum = string.Empty;
                logger.Info("ProcessStornoOrderInput - clear input");
                pinCode.ClearInput();

                actionAndState.ControllerUserAction = "Назад";
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else
            {
                // When pinCode.ProcessInput returns false, nothing is sent and the result keeps
                // its defaults. A whitespace-only result counts as blank and only refreshes the
                // screen.
                if (pinCode.ProcessInput(input))
                {
                    if (input == "ПинНазад")
                    {
                        actionAndState.ControllerUserAction = "Назад";
                        actionAndState.ComponentState = States.SendUserActionToController;
                    }
                    else
                    {
                        var pinCodeResult = pinCode.GetResult();
                        if (!string.IsNullOrWhiteSpace(pinCodeResult))
                        {
                            storno.OrderNum = pinCodeResult;
                            actionAndState.ControllerUserAction = "StornoOrderNumber";
                            actionAndState.ComponentState = States.SendUserActionToController;
                        }
                        else
                        {
                            actionAndState.ControllerUserAction = "UpdateScreen";
                            actionAndState.ComponentState = States.SendUserActionToController;
                        }
                    }
                }
            }

            return actionAndState;
        }
    }
}
