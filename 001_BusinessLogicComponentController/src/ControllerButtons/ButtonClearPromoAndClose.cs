/*
 * Clears a promo code exactly as ButtonClearPromo does, but first returns to the previous screen,
 * by delegating to a private ButtonClearPromo built over the same controller.
 */
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Удаление промокода при зажиме кнопки с его номером и последующим выходом в главное окно.
    /// </summary>
    public class ButtonClearPromoAndClose : ButtonBase
    {
        /// <summary>
        /// Built over the controller passed to this button, so it reads the same user action and
        /// order.
        /// </summary>
        private readonly ButtonClearPromo _btnClearPromo;
        //-------------------------------------------------------------------
        public ButtonClearPromoAndClose(BusinessLogicControllerComponent controller) : base(controller)
        {
            _btnClearPromo = new ButtonClearPromo(controller);
        }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // The screen goes back before the removal runs, so any error the inner handler shows
            // appears after the return.
            Controller.ShowPreviousScreen(false);
            _btnClearPromo.Action();
        }
        //---------------------------------------------------------------------------
    }
}
