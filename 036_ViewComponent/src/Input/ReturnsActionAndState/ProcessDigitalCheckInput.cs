/*
 * Prepares the keyboard for entering a digital-check contact, then forwards the action to the
 * controller.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Открытие клавиатуры.
    /// </summary>
    internal class ProcessDigitalCheckInput
    {
        public ActionAndState Process(
            string userAction,
            ref bool keyboardCapsLock,
            ref byte keyboardLanguage,
            string phone,
            string email,
            ref byte keyBlockSelectedButton,
            ref string keyboardText)
        {
            var result = new ActionAndState();

            // Caps lock and language 0 are reset, so each opening starts from the same keyboard
            // state.
            keyboardCapsLock = false;
            keyboardLanguage = 0;
            // Email is preloaded on button 1 only when phone is empty and email is not. Every
            // other case, including both being empty, preloads the phone on button 0 through
            // PhoneNumberHelper.ParseInput.
            if (string.IsNullOrEmpty(phone) && !string.IsNullOrEmpty(email))
            {
                keyBlockSelectedButton = 1;
                keyboardText = email;
            }
            else
            {
                keyBlockSelectedButton = 0;
                keyboardText = PhoneNumberHelper.ParseInput(phone);
            }

            result.ControllerUserAction = userAction;
            result.ComponentState = States.SendUserActionToController;

            return result;
        }
    }
}
