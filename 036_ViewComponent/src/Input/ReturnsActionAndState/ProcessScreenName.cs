/*
 * Builds the "Screen" command for the controller from screenName followed by three space-separated
 * 0/1 flags: the function-screen flag, the flag set from IsBackExist, and the additional-screen
 * flag. For a function screen named X where IsBackExist returns true and isAdditionalScreen is
 * false, the command is "Screen screenName:X 1 1 0".
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using System.Xml.Linq;

    using Brarovo.Front.Api.TordeNo.Common;

    using global::ViewComponent.Helpers;

    internal class ProcessScreenName
    {
        public ActionAndState Process(XElement loadedScreens, string userAction, string screenName, bool isFunctionScreen, bool isAdditionalScreen)
        {
            var actionAndState = new ActionAndState();
            var isKeyboard = "0";
            var fnFlag = "0"; // строить ли табло для функционального экрана
            var returnIsHidden = "0"; // признак, что это экран для кастомных кнопок
            if (isFunctionScreen)
            {
                fnFlag = "1";
            }

            // IsBackExist receives fnFlag as text, so fnFlag must already reflect isFunctionScreen
            // before this call.
            if (new IsBackExist().GetBool(loadedScreens, userAction, fnFlag))
            {
                isKeyboard = "1";
            }

            if (isAdditionalScreen)
            {
                returnIsHidden = "1";
            }

            actionAndState.ControllerUserAction = "Screen screenName:" + screenName + " " + fnFlag + " " + isKeyboard + " " + returnIsHidden;
            actionAndState.ComponentState = States.SendUserActionToController;
            return actionAndState;
        }
    }
}
