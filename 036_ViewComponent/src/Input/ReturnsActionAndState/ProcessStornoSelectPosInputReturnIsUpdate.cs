/*
 * Handles choosing a cash register number for the storno search. Only a ChoiceWindow modal is
 * processed, and then IsViewUpdate is forced to false; other modals keep IsViewUpdate equal to
 * needViewAction. The buttons "Отмена", "НазадВозм" and "ОК" map to "StornoClose", "Назад" and
 * "StornoSelectOrderMinSum", which moves the search to the min-sum handler.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using Brarovo.Front.Api.TordeNo.Common.Windows;

    internal class ProcessStornoSelectPosInputReturnIsUpdate
    {
        public ActionAndState Process(bool needViewAction, string modalUserAction, ModalWindow modal, StornoFeature storno)
        {
            var actionAndState = new ActionAndState();

            actionAndState.IsViewUpdate = needViewAction;
            if (modal is ChoiceWindow)
            {
                actionAndState.IsViewUpdate = false;
                int numType;
                // Any integer input, for example "3", is stored in
                // storno.Search.StornoSelectedCashRegisterNum and answered with "UpdateScreen".
                // The parse runs before the button switch, so a numeric label always counts as a
                // number.
                if (int.TryParse(modalUserAction, out numType))
                {
                    storno.Search.StornoSelectedCashRegisterNum = numType;
                    actionAndState.ControllerUserAction = "UpdateScreen";
                    actionAndState.ComponentState = States.SendUserActionToController;
                }
                else
                {
                    switch (modalUserAction)
                    {
                        case "Отмена":
                            actionAndState.ControllerUserAction = "StornoClose";
                            actionAndState.ComponentState = States.SendUserActionToController;
                            break;
                        case "НазадВозм":
                            actionAndState.ControllerUserAction = "Назад";
                            actionAndState.ComponentState = States.SendUserActionToController;
                            break;
                        case "ОК":
                            actionAndState.ControllerUserAction = "StornoSelectOrderMinSum";
                            actionAndState.ComponentState = States.SendUserActionToController;
                            break;
                    }
                }
            }

            return actionAndState;
        }
    }
}
