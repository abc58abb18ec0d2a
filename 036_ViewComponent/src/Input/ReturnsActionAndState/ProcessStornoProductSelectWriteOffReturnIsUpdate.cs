/*
 * Same flow as the payment variant, but for the write-off choice. The parsed bool goes into
 * storno.IsWriteOff whenever it is not null. A processed input sends "StornoProductSetWriteoff"
 * with the value, a back action without input sends "StornoClose", and anything else requests
 * "UpdateScreen". storno.IsWriteOff is not reset afterwards.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using Brarovo.Front.Api.TordeNo.Common.Windows;
    using global::ViewComponent.Input.SimpleNonState;

    internal class ProcessStornoProductSelectWriteOffReturnIsUpdate
    {
        public ActionAndState Process(string modalUserAction, StornoFeature storno)
        {
            var actionAndState = new ActionAndState();

            bool isProcessInput;
            bool isBackActionWithoutInput;
            bool? isWriteOff;
            new ProcessStornoWriteOffInput().Process(modalUserAction, out isProcessInput, out isBackActionWithoutInput, out isWriteOff);
            if (isWriteOff != null)
            {
                storno.IsWriteOff = (bool)isWriteOff;
            }

            if (isProcessInput)
            {
                // With IsWriteOff false the command is "StornoProductSetWriteoff False". The value
                // is read from storno, so when this input carried no choice, the previously stored
                // value is sent.
                actionAndState.ControllerUserAction = string.Format("StornoProductSetWriteoff {0}", storno.IsWriteOff);
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (isBackActionWithoutInput)
            {
                actionAndState.ControllerUserAction = "StornoClose";
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else //update
            {
                actionAndState.ControllerUserAction = "UpdateScreen";
                actionAndState.ComponentState = States.SendUserActionToController;
            }

            return actionAndState;
        }
    }
}
