/*
 * Turns a key press in the non-fiscal payment chooser into a controller command. Both outcomes
 * that end the choice set the caller's chooser reference to null, so the caller drops the chooser.
 */
using ViewComponent.View;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Выбор ветки нефискального платежа.
    /// </summary>
    internal class ProcessChooseNonFiscalPayment
    {
        public ActionAndState Process(string modalUserAction, ref GenericChooseItem<string> genericChooseItem)
        {
            var result = new ActionAndState();
            genericChooseItem.ProcessInput(modalUserAction, out var needSelect, out var nedEsc);
            // A confirm with a negative Selection is ignored and falls through to the escape
            // check. Selection 2 sends "NonFiscalPaymentConfirmed 2", which is the index and not
            // the item text.
            if (needSelect && genericChooseItem.Selection >= 0)
            {
                result.ControllerUserAction = $"NonFiscalPaymentConfirmed {genericChooseItem.Selection}";
                result.ComponentState = States.SendUserActionToController;
                genericChooseItem = null;
            }
            else if (nedEsc)
            {
                result.ControllerUserAction = "Назад";
                result.ComponentState = States.SendUserActionToController;
                genericChooseItem = null;
            }
            // Navigation keys that neither confirm nor escape return an empty result and keep the
            // chooser.
            return result;
        }
    }
}
