/*
 * Resets the keyboard for typing a QR code by hand: caps lock off, language 0 and empty text. Then
 * it forwards the action to the controller.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Ручной ввод QR-кода.
    /// </summary>
    internal class ProcessEnterQrCodeInput
    {
        public ActionAndState Process(
            string userAction,
            ref bool keyboardCapsLock,
            ref byte keyboardLanguage,
            ref string keyboardText)
        {
            keyboardCapsLock = false;
            keyboardLanguage = 0;
            // Clearing the text stops a previous entry from carrying over into the new one.
            keyboardText = string.Empty;
            var result = new ActionAndState()
            {
                ControllerUserAction = userAction,
                ComponentState = States.SendUserActionToController
            };

            return result;
        }
    }
}
