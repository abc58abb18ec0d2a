/*
 * Maps a key press in the order-origin chooser to a controller command. Confirm sends the chosen
 * item's text and escape sends "Назад". In either case the caller's chooser reference is set to
 * null, so the caller drops the chooser.
 */
using ViewComponent.View;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка действия при выборе источника заказа.
    /// </summary>
    internal class ProcessChooseOrderOriginInput
    {
        public ActionAndState Process(string modalUserAction, ref GenericChooseItem<string> genericChooseItem)
        {
            var chooseOrderOriginAction = new ActionAndState();
            genericChooseItem.ProcessInput(modalUserAction, out var needSelect, out var nedEsc);
            // This sends SelectedItem, the item text, rather than the index, so the controller
            // receives "SetOrderOriginTo " followed by that text.
            if (needSelect && genericChooseItem.Selection >= 0)
            {
                chooseOrderOriginAction.ControllerUserAction = $"SetOrderOriginTo {genericChooseItem.SelectedItem}";
                chooseOrderOriginAction.ComponentState = States.SendUserActionToController;
                genericChooseItem = null;
            }
            else if (nedEsc)
            {
                chooseOrderOriginAction.ControllerUserAction = "Назад";
                chooseOrderOriginAction.ComponentState = States.SendUserActionToController;
                genericChooseItem = null;
            }

            // Other keys only move within the chooser and yield an empty result.
            return chooseOrderOriginAction;
        }
    }
}
