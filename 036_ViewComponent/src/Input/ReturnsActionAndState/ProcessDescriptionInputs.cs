/*
 * Routes user actions aimed at screens loaded from Description. IsScreenName inspects the raw
 * input against loadedScreens and the current screenName. If the input names a screen,
 * ProcessScreenName builds the result from the parsed name and the declaration and definition
 * flags. Otherwise the action goes to the controller untouched.
 */
using System.Xml.Linq;
using ViewComponent.Helpers;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обрабатывает любые действия пользователя до экранов из Description.
    /// </summary>
    internal class ProcessDescriptionInputs
    {
        public ActionAndState Process(
            string input,
            XElement loadedScreens,
            string screenName,
            string userAction)
        {
            ActionAndState result = new ActionAndState();
            IsScreenName isScreenName = new IsScreenName();
            // The input string is what gets tested, while userAction is what gets processed or
            // forwarded. The two arrive as separate parameters.
            bool isScreen = isScreenName.GetBool(
                input,
                out bool isScreenDeclaration,
                out bool isScreenDefinition,
                out string parsedScreenName,
                loadedScreens,
                screenName);
            if (isScreen)
            {
                ProcessScreenName processScreenName = new ProcessScreenName();
                result = processScreenName.Process(
                                    loadedScreens,
                                    userAction,
                                    parsedScreenName,
                                    isScreenDeclaration,
                                    isScreenDefinition);
            }
            else
            {
                // Anything that is not a screen name is forwarded as is.
                result.ControllerUserAction = userAction;
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
