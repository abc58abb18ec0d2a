/*
 * Handles button presses in the manager approval window according to the configured authorisation
 * method.
 */
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Авторизация менеджера по кнопке.
    /// </summary>
    internal class ProcessManagerApproveInput
    {
        public ActionAndState Process(string input, Settings settings)
        {
            var result = new ActionAndState();

            if (settings.ManagerAuthorization.ManagerAuthorizationMethod
                        is AuthorizationTypes.Login)
            {
                // With Login, every button is forwarded unchanged for the controller to handle.
                result.ControllerUserAction = input;
                result.ComponentState = States.SendUserActionToController;
            }
            else if (input == "Отмена")
            {
                // Under other methods only "Отмена" is acted on. Every other button returns an
                // empty result.
                result.ControllerUserAction = "ManagerApproveCanceled";
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
