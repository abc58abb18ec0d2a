/*
 * Opens the non-fiscal payment choice when the terminal works with a cash register. The configured
 * payment options are reduced to their payment type names and serialized to XML for the choice
 * window. The window state then changes while the current screen is kept. If no options are
 * configured, an error is shown and a warning is logged.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Handled when waiter press on non-fiscal mode button.
    /// </summary>
    public class ButtonNonFiscalMode : ButtonBase
    {
        #region .ctors
        /// <summary>
        /// <see cref="BusinessLogicControllerComponent"/> should endorse button click event.
        /// </summary>
        /// <param name="controller">
        /// Where will be stored command to process sales order.
        /// </param>
        public ButtonNonFiscalMode(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion

        public override void Action()
        {
            // Without a cash register configuration, the press is ignored apart from a warning.
            if (!Controller.CashTerminalData.IsConfigWithCashRegister)
            {
                Controller.Log.Warn("This functionality is not available in this cash register mode.");
                return;
            }

            var opt = Controller.Settings.NonFiscalPayments.PaymentsOption;
            if (opt.Count > 0)
            {
                var payments = new string[opt.Count];

                for (int i = 0; i < opt.Count; i++)
                {
                    // Names keep the settings order; ButtonNonFiscalPaymentConfirmed looks options
                    // up by index in the same PaymentsOption list.
                    payments[i] = opt[i].PaymentType;
                }
                
                Controller.ChooseNonFiscalPaymentData = XmlSerializerHelper.Serialize(payments);
                // saveState is true when the choice window opens over the current screen.
                Controller.ChangeScreen(Controller.Screen, WindowState.ChooseNonFiscalPayment, saveState: true);
            }
            else
            {
                Controller.ShowError(InternalMessage.NonFiscalPaymentsNotFound);
                Controller.Log.Warn("Could not found any PaymentsOptions. Check Settings.xml, Section PaymentOptions.");
            }

        }
    }
}
