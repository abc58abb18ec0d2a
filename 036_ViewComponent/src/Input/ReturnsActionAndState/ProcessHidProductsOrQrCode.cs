/*
 * Extracts scanned text from a HID action and either adds it to the order or only refreshes the
 * view.
 */
using Entities.Enums;
using System;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Сканирование QR-кода или добавления товара в заказ.
    /// </summary>
    internal class ProcessHidProductsOrQrCode
    {
        public ActionAndState Process(
            string userAction,
            ref string keyboardText,
            WindowState windowState,
            Action internalViewUpdate)
        {
            var result = new ActionAndState();
            // Drops the "HidBox" prefix plus one separator, seven characters in all, so "HidBox
            // 12345" leaves "12345". The text is stored in keyboardText in both windows.
            keyboardText = userAction.Remove(0, "HidBox".Length + 1);
            if (windowState == WindowState.Products)
            {
                // A blank scan in Products sends nothing.
                if (!string.IsNullOrWhiteSpace(keyboardText))
                {
                    result.ControllerUserAction = $"AddQRScan {keyboardText}";
                    result.ComponentState = States.SendUserActionToController;
                }
            }
            else
            {
                // In any other window, only the view is refreshed and no controller action is
                // returned.
                internalViewUpdate();
            }

            return result;
        }
    }
}
