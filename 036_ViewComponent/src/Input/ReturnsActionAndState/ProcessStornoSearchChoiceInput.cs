/*
 * Maps the buttons of the storno search-choice menu to controller actions. "Отмена" becomes
 * "Назад", "ПоНомЗак" becomes "StornoEnterOrderNum", and "ПоДате" becomes "StornoSelectDate". Any
 * other input matches no case and returns the default ActionAndState.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    internal class ProcessStornoSearchChoiceInput
    {
        public ActionAndState Process(string modalUserAction)
        {
            var actionAndState = new ActionAndState();

            switch (modalUserAction)
            {
                case "Отмена":
                    actionAndState.ControllerUserAction = "Назад";
                    actionAndState.ComponentState = States.SendUserActionToController;
                    break;
                case "ПоНомЗак":
                    actionAndState.ControllerUserAction = "StornoEnterOrderNum";
                    actionAndState.ComponentState = States.SendUserActionToController;
                    break;
                case "ПоДате":
                    actionAndState.ControllerUserAction = "StornoSelectDate";
                    actionAndState.ComponentState = States.SendUserActionToController;
                    break;
            }

            return actionAndState;
        }
    }
}
