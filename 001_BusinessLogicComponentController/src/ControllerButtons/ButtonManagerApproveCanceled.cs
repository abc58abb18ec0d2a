/*
 * Cancels the manager-permission prompt. If an action was waiting for authorization, it reloads
 * the order saved before that action and aborts pending deletions, then clears the prompt text and
 * the pending action. A delivery order that requested authorization goes back to the function
 * window. A restore that required authorization deletes the order's items, or the order itself.
 * Any other case shows the previous screen.
 */
using BusinessLogicComponent.Controller.ControllerWindows;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Нажатие кнопки 'Отменить' на экране РазрешениеМенеджера
    /// </summary>
    public class ButtonManagerApproveCanceled : ButtonBase
    {
        #region Public and internal fields, properties, constructor
        #endregion

        #region Private and internal fields, properties, constructor
        public ButtonManagerApproveCanceled(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion

        #region Public and internal methods

        public override void Action()
        {
            if (!string.IsNullOrEmpty(Controller.BeforeAuthFunction))
            {
                // Reloading the saved order undoes what the pending action changed.
                // BeforeAuthFunction is cleared afterwards so a second cancel does not reload
                // again.
                Controller.ProcessOrderLoad(Controller.RestorePreviousOrder(), false);

                DeletionCountHelper.AbortDeletion();

                Controller.BeforeAuthFunction = string.Empty;
            }

            Controller.SetManagerAuthText(string.Empty);
            Controller.ActionWithManagerPermissions = string.Empty;

            // Because && binds tighter than ||, the last test alone suffices: the branch runs
            // whenever the delivery state is ManagerAuthRequested, whatever IsDeliveryMode is.
            if (Controller.IsDeliveryMode &&
                Controller.OrderNew.DeliveryInfo.State == DeliveryOrderStates.ManagerAuthRequested ||
                Controller.OrderNew.DeliveryInfo.State == DeliveryOrderStates.ManagerAuthRequested)
            {
                Controller.OrderNew.DeliveryInfo.State = DeliveryOrderStates.ManagerAuthRequested;
                Controller.OrderNew.DeliveryInfo.IsManagerAuthError = false;
                Controller.WindowState = WindowState.Function;
                Controller.ComponentState = ControllerStates.UpdateView;
                return;
            }

            if (Controller.NeedManagerAuthAfterRestorePos)
            {
                Controller.WriteOffPaymentTypeSelected = string.Empty;
                Controller.ResetScreens();
                // DeleteAllItems yields the command that removes the items; if it yields nothing,
                // the order is empty and DeleteOrder supplies the command instead.
                Controller.OrderNew.DeleteAllItems(out Controller.Function);
                // если функция не нашлась, значит заказ пустой и можно вызывать удаление
                if (string.IsNullOrEmpty(Controller.Function))
                {
                    Controller.Function = Controller.OrderNew.DeleteOrder(false);
                }

                Controller.ComponentState = ControllerStates.CallModel;
                // Both flags are reset so the restore prompt is not treated as pending on the next
                // pass.
                Controller.NeedManagerAuthAfterRestorePos = false;
                Controller.IsManagerAuthPromptShown = false;
                return;
            }

            Controller.ShowPreviousScreen(false);
        }
        #endregion

        #region Private methods
        #endregion
    }
}
