/*
 * Edits the search text in the mobile-order search window one key at a time and submits it on
 * done. Character keys and editing keys change keyboardText and refresh the view. Only the done
 * key contacts the controller, and it skips the refresh. Unknown keys still refresh the view and
 * return an empty result.
 */
using System;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка ввода в окне поиска мобильного заказа.
    /// </summary>
    internal class ProcessMobileSearchInputs
    {
        public ActionAndState Process(
            string input,
            ref string keyboardText,
            Action internalViewUpdate)
        {
            ActionAndState result = new ActionAndState();
            var needViewUpdate = true;
            // Any four-character input is treated as a character key, and its fourth character is
            // appended, so "КЛВ7" adds '7'. The prefix itself is not checked.
            if (input.Length == 4)
            {
                keyboardText += input[3];
            }
            else
            {
                switch (input)
                {
                    case "КЛВclear":
                        {
                            keyboardText = string.Empty;
                            break;
                        }
                    case "КЛВBACKSPACE":
                        {
                            // Backspace on empty text changes nothing.
                            if (keyboardText.Length > 0)
                                keyboardText = keyboardText.Substring(0, keyboardText.Length - 1); // без последней буквы
                            break;
                        }
                    case "КЛВSPACE":
                        {
                            keyboardText += ' ';
                            break;
                        }
                    case "КЛВDONE":
                        {
                            // The text is sent as typed, including any spaces, and is not cleared
                            // here.
                            result.ControllerUserAction = $"SearchMobileOrder {keyboardText}";
                            result.ComponentState = States.SendUserActionToController;
                            needViewUpdate = false;
                            break;
                        }
                    default:
                        break;
                }
            }

            if (needViewUpdate)
            {
                internalViewUpdate();
            }

            return result;
        }
    }
}
