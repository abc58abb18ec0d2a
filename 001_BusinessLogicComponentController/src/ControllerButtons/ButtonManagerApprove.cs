/*
 * Handles confirmation on the manager-permission screen. If neither a manager id nor a manager
 * code was entered, it shows an error worded for login or for card authorization. Otherwise it
 * sends a CheckManagerPermissions command carrying both values to the model.
 */
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Nажатие кнопки 'Подтвердить' на экране РазрешениеМенеджера
    /// </summary>
    public class ButtonManagerApprove : ButtonBase
    {
        #region Public and internal fields, properties, constructor
        #endregion

        #region Private and internal fields, properties, constructor
        public ButtonManagerApprove(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion

        #region Public and internal methods

        public override void Action()
        {
            if (string.IsNullOrEmpty(Controller.ManagerId) &&
                string.IsNullOrEmpty(Controller.ManagerCode))
            {
                // Any authorization method other than Login gets the card message.
                string errorMessage = Controller.Settings.ManagerAuthorization.ManagerAuthorizationMethod == AuthorizationTypes.Login
                    ? InternalMessage.InvalidUserIdOrPin
                    : "Некорректная карта";

                Controller.ShowError(errorMessage, false);
                return;
            }

            // Only one of the two values has to be set. An empty one still leaves its separating
            // space, e.g. id 15 with no code gives "CheckManagerPermissions 15 ".
            Controller.Function = "CheckManagerPermissions " + Controller.ManagerId + " " + Controller.ManagerCode;
            Controller.ComponentState = ControllerStates.CallModel;
        }
        #endregion

        #region Private methods
        #endregion
    }
}
