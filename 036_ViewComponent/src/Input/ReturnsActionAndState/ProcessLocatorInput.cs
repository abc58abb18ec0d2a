/*
 * Feeds locator-number key presses to PinCode and tells the controller when entry ends.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Ввод номера локатора.
    /// </summary>
    internal class ProcessLocatorInput
    {
        public ActionAndState Process(
            string input,
            PinCode pinCode,
            ref string locatorNum)
        {
            var result = new ActionAndState();
            // ProcessInput returns true once entry is finished. Finishing with "ПинНазад" reports
            // "LocatorNumCanceled", but locatorNum is still taken from the buffer.
            if (pinCode.ProcessInput(input))
            {
                result.ControllerUserAction = "LocatorNum";
                if (input == "ПинНазад")
                    result.ControllerUserAction = "LocatorNumCanceled";
                locatorNum = pinCode.GetResult();
                result.ComponentState = States.SendUserActionToController;
            }
            else
            {
                // While entry is unfinished, each key asks the controller for a screen update.
                result.ControllerUserAction = "UpdateScreen";
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
