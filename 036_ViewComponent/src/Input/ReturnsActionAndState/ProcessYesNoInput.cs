/*
 * Wraps SimpleNonState.ProcessYesNoInput, whose out flags report the answer, and turns OK into
 * "Да" and NO into "Назад" for the controller. When neither flag is set, the ActionAndState keeps
 * its defaults.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using Brarovo.Front.Api.TordeNo.Common.Windows;

    using global::ViewComponent.Input.SimpleNonState;

    internal class ProcessYesNoInput
    {
        public ActionAndState Process(string modalUserAction)
        {
            var actionAndState = new ActionAndState();

            bool isSelectedOk;
            bool isSelectedNO;
            new SimpleNonState.ProcessYesNoInput().Process(modalUserAction, out isSelectedOk, out isSelectedNO);
            if (isSelectedOk)
            {
                actionAndState.ControllerUserAction = "Да";
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (isSelectedNO)
            {
                actionAndState.ControllerUserAction = "Назад";
                actionAndState.ComponentState = States.SendUserActionToController;
            }

            return actionAndState;
        }
    }
}
