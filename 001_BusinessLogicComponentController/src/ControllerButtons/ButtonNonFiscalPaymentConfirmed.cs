/*
 * Applies the non-fiscal payment type picked by the waiter. The second word of the user action is
 * parsed as an index into the configured payment options. The chosen type is stored as the
 * write-off payment, and the option's associated screen, or the default screen when it is blank,
 * is opened. A finished order is replaced by a new one, and an order in New state is moved into
 * sales state in non-fiscal mode through a model call.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Handled when waiter confirms the chosen non-fiscal payment type.
    /// </summary>
    public class ButtonNonFiscalPaymentConfirmed : ButtonBase
    {
        #region .ctors
        /// <summary>
        /// <see cref="BusinessLogicControllerComponent"/> should endorse button click event.
        /// </summary>
        /// <param name="controller">
        /// Where will be stored command to process sales order.
        /// </param>
        public ButtonNonFiscalPaymentConfirmed(BusinessLogicControllerComponent controller) : base(controller)
        {
        }

        #endregion
        public override void Action()
        {
            Controller.ResetScreens();
            // Example: an action whose second word is 2 selects PaymentsOption[2]. A non-numeric
            // word makes int.Parse throw, and an index outside the list throws on the lookup
            // below.
            int selectedPaymentId = int.Parse(Controller.ControllerUserAction.Split(' ')[1]);
            
            var option = Controller.Settings.NonFiscalPayments.PaymentsOption[selectedPaymentId];
            Controller.WriteOffPaymentTypeSelected = option.PaymentType;
            Controller.ChangeScreen(string.IsNullOrWhiteSpace(option.AssociatedScreen) ? Controller.DefaultScreen : option.AssociatedScreen);
            if (Controller.OrderNew.State == OrderState.Finished)
            {
                // Only the finished state triggers a replacement; the sale below starts only if
                // the order, replaced or not, is then in New state.
                Controller.OrderNew = new OrderNew(Controller);
            }

            if (Controller.OrderNew.State == OrderState.New)
            {
                Controller.CashWorkingMode = Brarovo.Front.Api.TordeNo.Common.Enums.CashWorkingModes.NonFiscalPayment;
                // The cash working mode is set before the sales-state function is built.
                Controller.Function = Controller.SetSalesStateNewAndGetFunc(skipCar: false, isStornoProducts: false, setOrderCreateTimeAndNullPayBeginTime: true);
                Controller.ComponentState = ControllerStates.CallModel;
            }
        }
    }
}
