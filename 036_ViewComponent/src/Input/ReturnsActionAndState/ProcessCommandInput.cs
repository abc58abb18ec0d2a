/*
 * Resolves a button id to its configured command and asks the controller to run it.
 */
using System.Collections.Generic;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Команда.
    /// </summary>
    internal class ProcessCommandInput
    {
        public ActionAndState Process(string userAction, Dictionary<string, string> buttonsWithCommands)
        {
            // An id missing from the map leaves command null. Null interpolates as empty, so the
            // controller gets "ExecuteCommand " with a trailing space.
            buttonsWithCommands.TryGetValue(userAction, out var command);

            var result = new ActionAndState
            {
                ControllerUserAction = $"ExecuteCommand {command}",
                ComponentState = States.SendUserActionToController
            };
            return result;
        }
    }
}
