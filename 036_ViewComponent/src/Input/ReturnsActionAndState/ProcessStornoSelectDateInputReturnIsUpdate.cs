/*
 * Handles input while a storno search date is chosen. IsViewUpdate starts as needViewAction and is
 * forced to false only for a ChoiceWindow modal. In that case, any input that parses as a date
 * becomes storno.Search.StornoSelectedDate and requests "UpdateScreen". The buttons "Отмена",
 * "НазадВозм" and "ОК" map to "StornoClose", "Назад" and "GetTerminalsWithCashRegister ".
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using System;
    using NLog;
    using Brarovo.Front.Api.TordeNo.Common.Windows;
    using global::ViewComponent.Input.SimpleNonState;

    internal class ProcessStornoSelectDateInputReturnIsUpdate
    {
        public ActionAndState Process(bool needViewAction, ModalWindow modal, string modalUserAction, StornoFeature storno, ILogger log)
        {
            var actionAndState = new ActionAndState();
            actionAndState.IsViewUpdate = needViewAction;
            // For any other modal type the method does nothing more and returns IsViewUpdate equal
            // to needViewAction, with the action fields at their defaults.
            if (modal is ChoiceWindow)
            {
                actionAndState.IsViewUpdate = false;

                DateTime parsedDate;
                // DateTime.TryParse uses the current culture, so which strings count as dates
                // depends on machine settings. The date test runs before the button switch.
                if (DateTime.TryParse(modalUserAction, out parsedDate))
                {
                    storno.Search.StornoSelectedDate = parsedDate;

                    log.Trace(
                        "Input: {0}, ParsedDate: {1}, NewSelectedDate: {2}",
                        modalUserAction,
                        parsedDate,
                        storno.Search.StornoSelectedDate);

                    actionAndState.ControllerUserAction = "UpdateScreen";
                    actionAndState.ComponentState = States.SendUserActionToController;
                }
                else
                {
                    // Inputs other than the three buttons are only traced and leave the action
                    // fields at their defaults.
                    log.Trace("NoDateInput: {0}, SelectedDate: {1}", modalUserAction, storno.Search.StornoSelectedDate);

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
                            // The trailing space is part of the command text as sent.
                            actionAndState.ControllerUserAction = "GetTerminalsWithCashRegister ";
                            actionAndState.ComponentState = States.SendUserActionToController;
                            break;
                    }
                }
            }

            return actionAndState;
        }
    }
}
