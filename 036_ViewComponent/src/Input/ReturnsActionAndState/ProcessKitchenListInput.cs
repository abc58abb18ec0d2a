/*
 * Delegates kitchen-list input to MultipleKitchenMonitor and always sends the command string it
 * returns to the controller. The class is static and keeps no state of its own.
 */
using ViewComponent.View;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка ввода на кухонном сервере.
    /// </summary>
    internal static class ProcessKitchenListInput
    {
        public static ActionAndState Process(string input)
        {
            return new ActionAndState()
            {
                ControllerUserAction = MultipleKitchenMonitor.ProcessInput(input),
                ComponentState = States.SendUserActionToController
            };
        }
    }
}
