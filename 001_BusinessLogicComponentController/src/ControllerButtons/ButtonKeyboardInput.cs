/*
 * Passes keyboard input to the order as additional information and turns the returned error code
 * into a message.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //обработка ввода с помощью экранной клавиатуры номера телефона (с телефоном, адресом электронной почты, комментарием)
    public class ButtonKeyboardInput : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonKeyboardInput(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // A result of 0 means success. The order may also leave a command in Function.
            int errorType = Controller.OrderNew.SetAdditionalInfo(Controller.ControllerUserAction, out Controller.Function);
            if (errorType == 0)
            {
                Controller.ShowPreviousScreen(false);
                // Called twice to go back two screens.
                Controller.ShowPreviousScreen(false);
                if (!string.IsNullOrEmpty(Controller.Function))
                {
                    // The model is called only after the view update, and only when a command was
                    // produced.
                    Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
                }
            }
            else
            {
                // Code 3 means an empty value and 1 a phone number error. Any other nonzero code,
                // such as 2, is reported as an email error.
                Controller.ErrorMsg = errorType == 3 ? Brarovo.Front.Api.TordeNo.Common.InternalMessage.EmptyValueNotAllowed : ("Ошибка ввода " + ((errorType == 1) ? "номера телефона." : "адреса эл.почты."));
                Controller.ShowError(Controller.ErrorMsg, true);
            }
        }
        //---------------------------------------------------------------------------
    }
}
