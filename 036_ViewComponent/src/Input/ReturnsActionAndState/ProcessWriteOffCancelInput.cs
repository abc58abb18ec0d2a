/*
 * Maps a confirmation for cancelling a write-off. SimpleNonState.ProcessYesNoInput is qualified to
 * avoid this namespace's class of the same name. OK sends "CancelWriteOffProducts", NO sends the
 * name of Id.Назад, and any other input keeps the default ActionAndState.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using Brarovo.Front.Api.TordeNo.Common.Windows;

    using global::ViewComponent.Input.SimpleNonState;

    internal class ProcessWriteOffCancelInput
    {
        public ActionAndState Process(string modalUserAction)
        {
            var actionAndState = new ActionAndState();

            bool isSelectedOk;
            bool isSelectedNO;
            new SimpleNonState.ProcessYesNoInput().Process(modalUserAction, out isSelectedOk, out isSelectedNO);
            if (isSelectedOk)
            {
                actionAndState.ControllerUserAction = "CancelWriteOffProducts";
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (isSelectedNO)
            {
                actionAndState.ControllerUserAction = Id.Назад.ToString();
                actionAndState.ComponentState = States.SendUserActionToController;
            }

            return actionAndState;
        }
    }
}
