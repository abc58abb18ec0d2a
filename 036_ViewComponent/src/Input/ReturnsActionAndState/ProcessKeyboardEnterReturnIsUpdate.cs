/*
 * Submits the on-screen keyboard text to the controller, with the command chosen by what the
 * keyboard was opened for. The flags are checked in a fixed order: stop list wins over QR, and QR
 * wins over delivery order number. Delivery numbers are validated by
 * ProcessKeyboardEnterInDeliveryReturnIsUpdate.
 */
using Entities.DirtyModels;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка окна клавиатуры.
    /// </summary>
    internal class ProcessKeyboardEnterReturnIsUpdate
    {
        /// <summary>
        /// Обработка окна клавиатуры.
        /// </summary>
        public ActionAndState Process(
              string keyboardText,
              bool isStopList,
              bool isQRCode,
              bool isDeliveryOrderNumber,
              byte keyBlockSelectedButton,
              DeliveryInfo deliveryInfo,
              ref bool receiptRefresh)
        {
            // The stop-list and QR branches leave IsViewUpdate at the default of this new result.
            ActionAndState result = new ActionAndState();

            if (isStopList)
            {
                result.ControllerUserAction = $"StopListKeyboardEnter {keyboardText.Trim()}";
                result.ComponentState = States.SendUserActionToController;
                // Only the stop-list branch asks for a receipt refresh.
                receiptRefresh = true;
            }
            else if (isQRCode)
            {
                result.ControllerUserAction = $"AddQRManual {keyboardText.Trim()}";
                result.ComponentState = States.SendUserActionToController;
            }
            else if (isDeliveryOrderNumber)
            {
                result = new ProcessKeyboardEnterInDeliveryReturnIsUpdate().Process(keyboardText, deliveryInfo);
            }
            else
            {
                // On button 0, which ProcessDigitalCheckInput fills with the phone, text of two
                // characters or fewer is sent as empty, so "12" gives "ВводКлв|0|". keyboardText
                // is a value parameter here, so only the sent command changes.
                if (keyBlockSelectedButton == 0 && keyboardText.Length <= 2)
                {
                    keyboardText = string.Empty;
                }
                result.ControllerUserAction = $"ВводКлв|{keyBlockSelectedButton}|{keyboardText}";
                result.ComponentState = States.SendUserActionToController;
                result.IsViewUpdate = false;
            }

            return result;
        }
    }
}
