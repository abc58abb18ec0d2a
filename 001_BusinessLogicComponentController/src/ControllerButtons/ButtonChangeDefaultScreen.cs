/*
 * Sets a new default menu screen from token 1 of the action text, reprocesses the combos for it
 * with the order's price category and saves the lunch or breakfast button state. It then replaces
 * the last product screen name in the screen history and steps back twice.
 */
using System;
using System.Linq;

using BusinessLogicComponent.Controller.ControllerWindows;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Сменить меню по умолчанию"
    /// </summary>
    public class ButtonChangeDefaultScreen : ButtonBase
    {
        public ButtonChangeDefaultScreen(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            string[] splittedCommand = Controller.ControllerUserAction.Split(' ');
            // Token 1 is read without a length check, so the action text must contain a space.
            this.Controller.DefaultScreen = splittedCommand[1];
                       
            // Обработка комбоуслуг
            this.Controller.Advices.ProcessCombos(this.Controller.DefaultScreen, this.Controller.ScreensContentClient, this.Controller.OrderNew.InternalOrder.GetPriceCategory());

            ((WindowAny)this.Controller.Window).ButtonLunchBreakfast.SaveState(this.Controller.DefaultScreen);

            // ScreenStates and ScreenNames are parallel lists; the index is used only if it also
            // exists in ScreenNames.
            int i = this.Controller.ScreenStates.LastIndexOf(WindowState.Products);
            if (i != -1 && i < this.Controller.ScreenNames.Count)
            {
                // Only the most recent Products entry is renamed; earlier entries keep the old
                // default.
                this.Controller.ScreenNames[i] = this.Controller.DefaultScreen;
            }

            // вернуться назад дважды перегенерит окно и обновит меню по умолчанию
            this.Controller.ShowPreviousScreen(false);
            this.Controller.ShowPreviousScreen(false);
        }
    }
}
