/*
 * Handles input in the past-order selection list. ProcessStornoOrderSelectionInput updates the
 * flags and storno first. A ChoiceWindow then gets its highlighted row synced and an
 * "UpdateScreen" request. The later branches overwrite that request when the input confirms an
 * order, closes the list or goes back, and each of them resets storno.SelectedOrderIndex to 0 for
 * the next visit.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
	using Brarovo.Front.Api.TordeNo.Common.Windows;
	using global::ViewComponent.Input.SimpleNonState;

	internal class ProcessStornoOrderSelectionInputReturnIsUpdate
    {
        public ActionAndState Process(string input, ModalWindow modal, StornoFeature storno)
        {
            var actionAndState = new ActionAndState();

            bool isProcessInput;
            bool isBackActionWithoutInput;
            new ProcessStornoOrderSelectionInput().Process(input, out isProcessInput, out isBackActionWithoutInput, storno);

            // 277419: Обработка нажатия на верх/вниз в выборе заказа
            var choiceWindow = modal as ChoiceWindow;
            if (choiceWindow != null)
            {
                // The position is the index plus one, so index 0 gives position 1. This runs
                // before the branches below, so any action they set replaces "UpdateScreen".
                choiceWindow.SelectedPosition = storno.SelectedOrderIndex + 1;
                actionAndState.ControllerUserAction = "UpdateScreen";
                actionAndState.ComponentState = States.SendUserActionToController;
            }

            if (isProcessInput)
            {
                // Guards against an empty list or an index past its end. When the guard fails, the
                // index is still reset, and the result keeps "UpdateScreen" from a ChoiceWindow or
                // otherwise its defaults.
                if (storno.Orders.Length != 0 && storno.Orders.Length > storno.SelectedOrderIndex)
                {
                    storno.SelectedOrder = storno.Orders[storno.SelectedOrderIndex];
                    storno.OrderNum = storno.SelectedOrder.Number.ToString();
                    storno.IsWriteOff = true;
                    actionAndState.ControllerUserAction = "StornoOrderSelected";
                    actionAndState.ComponentState = States.SendUserActionToController;
                }
                
                storno.SelectedOrderIndex = 0;
            }
            else if (isBackActionWithoutInput)
            {
                storno.SelectedOrderIndex = 0;
                actionAndState.ControllerUserAction = "StornoClose";
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (input == "НазадВозм")
            {
                storno.SelectedOrderIndex = 0;
                actionAndState.ControllerUserAction = "Назад";
                actionAndState.ComponentState = States.SendUserActionToController;
            }

            return actionAndState;
        }
    }
}
