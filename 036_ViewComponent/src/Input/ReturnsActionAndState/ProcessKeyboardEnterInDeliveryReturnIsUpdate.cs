/*
 * Validates an order number typed for a delivery operator and reports either an error or the
 * accepted number to the controller. Format is checked before length, so a badly formed number
 * reports WrongFormat even when its length is also wrong. Every branch sets IsViewUpdate to false.
 */
using Entities.DirtyModels;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка ввода номера в делевери в клавиатуре.
    /// </summary>
    internal class ProcessKeyboardEnterInDeliveryReturnIsUpdate
    {
        public ActionAndState Process(string keyboardText, DeliveryInfo deliveryInfo)
        {
            ActionAndState result = new ActionAndState();

            if (!deliveryInfo.IsFullOrderNumberValid(keyboardText))
            {
                result.ControllerUserAction =
                    $"{Id.Ошибка} WrongFormat";
                result.ComponentState = States.SendUserActionToController;
                result.IsViewUpdate = false;
            }
            else if (keyboardText.Length
                != deliveryInfo.DeliveryOperator.OrderNumberPrefix.Length + deliveryInfo.DeliveryOperator.OrderNumberLength)
            {
                // Reached when the length differs from prefix plus digits. A two-character prefix
                // with OrderNumberLength 6 requires exactly 8 characters, and any other length
                // sends "WrongDigits 6", the count without the prefix.
                result.ControllerUserAction =
                    $"{Id.Ошибка} " +
                    $"WrongDigits {deliveryInfo.DeliveryOperator.OrderNumberLength}";
                result.ComponentState = States.SendUserActionToController;
                result.IsViewUpdate = false;
            }
            else
            {
                // The prefix is stripped before sending, and '|' separates the command from the
                // number.
                result.ControllerUserAction =
                    "DeliveryNumberEntered" +
                    $"|{deliveryInfo.GetOrderNumberWithoutPrefix(keyboardText)}";
                result.ComponentState = States.SendUserActionToController;
                result.IsViewUpdate = false;
            }

            return result;
        }
    }
}
