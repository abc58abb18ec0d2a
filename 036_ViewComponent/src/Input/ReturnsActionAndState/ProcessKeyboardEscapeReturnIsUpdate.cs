/*
 * Handles Esc on the on-screen keyboard. The typed text is always discarded and the view update is
 * suppressed. Then the controller is told to leave either the stop-list entry or the ordinary
 * keyboard.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка действия при вводе Esc на клавиатуре.
    /// </summary>
    internal class ProcessKeyboardEscapeReturnIsUpdate
    {
        public ActionAndState Process(
            bool isStopList,
            ref string keyboardText,
            ref bool receiptRefresh,
            ref byte keyBlockSelectedButton)
        {
            ActionAndState result = new ActionAndState();
            keyboardText = string.Empty;
            result.IsViewUpdate = false;
            if (isStopList is true)
            {
                result.ControllerUserAction = "StopListEsc";
                result.ComponentState = States.SendUserActionToController;
                // Leaving the stop list also asks for a receipt refresh and keeps the selected key
                // block.
                receiptRefresh = true;
            }
            else
            {
                // Outside the stop list, the key block goes back to button 0, so the next opening
                // starts there.
                keyBlockSelectedButton = 0;
                result.ControllerUserAction = $"{Id.ОтменКлв}";
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
