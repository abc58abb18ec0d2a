/*
 * Handles the lunch/breakfast toggle button. While the window is in product-sale mode, it switches
 * the menu screen to the opposite meal's screen; in any other window state it only logs the
 * refusal. DetermineNextScreen picks the opposite meal when the current screen is one of the two,
 * and otherwise falls back to the remembered lastState. SaveState then records the choice,
 * defaulting to the lunch screen when the result is neither meal.
 */
using BusinessLogicComponent.Controller.ControllerWindows;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Нажатие кнопки на экране ОбедЗавтрак
    /// </summary>
    public class ButtonLunchBreakfast : ButtonBase
    {
        #region Public and internal fields, properties, constructor
        #endregion

        #region Private and internal fields, properties, constructor
        /// <summary>
        /// Holds the last meal screen chosen. It starts as null, and after the first SaveState it
        /// is always either the lunch or the breakfast screen id.
        /// </summary>
        private string lastState;

        public ButtonLunchBreakfast(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion

        #region Public and internal methods

        public override void Action()
        {
            if (Controller.WindowState == WindowState.Products)
            {
                // Переключается на меню для противоположного приёма пищи
                var state = DetermineNextScreen();

                SaveState(state);

                // On the first press from a non-meal screen, DetermineNextScreen returns null
                // because lastState is still null. SaveState has then just set lastState to lunch,
                // so the fallback opens the lunch screen.
                Controller.ChangeScreen(state ?? lastState);
                return;
            }

            Controller.Log.Info("Переключение между обедом и завтраком невозможно, так как экран не в режиме продажи, а в режиме: {@WindowState}", Controller.WindowState);
        }
        #endregion

        #region Private methods

        string DetermineNextScreen()
        {
            if (Controller.Screen == Id.Завтр.ToString() || Controller.Screen == Id.Обед.ToString())
            {
                // Example: on the lunch screen this returns the breakfast id, and on the breakfast
                // screen it returns the lunch id.
                return Controller.Screen == Id.Обед.ToString() ? Id.Завтр.ToString() : Id.Обед.ToString();
            }
            return lastState;
        }
        #endregion

        #region Internal methods

        public void SaveState(string state)
        {
            // Any value that is not one of the two meal ids, null included, resets the remembered
            // screen to lunch.
            if(state != Id.Обед.ToString() && state != Id.Завтр.ToString())
            {
                lastState = Id.Обед.ToString();
                return;
            }
            lastState = state;

        }

        #endregion
    }
}
