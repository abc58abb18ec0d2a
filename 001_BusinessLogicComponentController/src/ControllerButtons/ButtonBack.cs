/*
 * Handles the back button by window state. In Tender with money already paid, it only asks to
 * confirm clearing payments. For the listed dialog states it may issue a command to return the
 * order from SubTotal to sales, or it goes back and refreshes the sauce and modifier outputs. It
 * then picks CallModel or UpdateView by whether a command exists. Other states just go back.
 * Afterwards the stop-list filter is reset on lunch screens, and the payment start time is reset
 * on reaching the product screen.
 */
using System;

using Entities.Enums;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonBack : ButtonBase
    {
        public ButtonBack(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Paid money blocks leaving Tender directly; the confirmation decides whether payments
            // are cleared.
            if (this.Controller.WindowState == WindowState.Tender && this.Controller.OrderNew.CashPaid > 0)
            {
                this.Controller.ShowConfirmMessage(InternalMessage.ReturnToOrderClearPaymentsConfirmation, true);
                return;
            }

            // Tender reaching this point always has CashPaid of zero, because the paid case
            // returned above.
            if ((this.Controller.WindowState == WindowState.Tender && this.Controller.OrderNew.CashPaid == 0)
                || this.Controller.WindowState == WindowState.EmployeeTabNumber
                || this.Controller.WindowState == WindowState.Function
                || this.Controller.WindowState == WindowState.Tender
                || this.Controller.WindowState == WindowState.Function
                || this.Controller.WindowState == WindowState.ChooseNonFiscalPayment
                || this.Controller.WindowState == WindowState.NonFiscalPaymentConfirmation
                || this.Controller.WindowState == WindowState.WriteOffFinishYesNo
                || (this.Controller.WindowState == WindowState.Function && this.Controller.Screen == "ЭкранПередачи")
                || this.Controller.WindowState == WindowState.TobaccoMarkingMode)
            {
                // The "Наличные" screen issues a remove-all-payments command even though nothing
                // is paid.
                if (this.Controller.WindowState == WindowState.Tender && this.Controller.Screen == "Наличные")
                {
                    this.Controller.Function = this.Controller.OrderNew.RemoveAllPayments();
                }

                // Only an order in SubTotal is moved back to sales. "Наличные" in Tender,
                // ChooseNonFiscalPayment and TobaccoMarkingMode always take the plain back path.
                if (((this.Controller.WindowState == WindowState.Function && !this.Controller.IsDeliveryMode)
                    || (this.Controller.WindowState == WindowState.Function && this.Controller.IsDeliveryMode
                        && this.Controller.Screen == "ВыборСлужбыДоставки")
                    || this.Controller.WindowState == WindowState.EmployeeTabNumber
                    || this.Controller.WindowState == WindowState.NonFiscalPaymentConfirmation
                    || this.Controller.WindowState == WindowState.WriteOffFinishYesNo
                    || (this.Controller.WindowState == WindowState.Tender && this.Controller.Screen != "Наличные"))
                    && this.Controller.OrderNew.State == OrderState.SubTotal)
                {
                    // Outside delivery mode the Function window only requests PrepareSalesState
                    // and changes no screen here; the other cases step back at once.
                    if (this.Controller.WindowState == WindowState.Function && !this.Controller.IsDeliveryMode)
                    {
                        this.Controller.Function = this.Controller.OrderNew.PrepareSalesState();
                    }
                    else
                    {
                        this.Controller.Function = this.Controller.OrderNew.SetSalesStateBack();

                        this.Controller.ShowPreviousScreen(false);
                        // The sauce or modifier screen, names and DTOs are recomputed for the
                        // screen now shown.
                        this.Controller.OrderNew.GetSauceOrModificators(
                            out this.Controller.AdditionalScreen,
                            out this.Controller.ChooseNames,
                            out this.Controller.ModificatorsDto,
                            out this.Controller.PromoDto);
                    }
                }
                else
                {
                    // The Function value set earlier for "Наличные" survives this path and
                    // triggers the model call below.
                    this.Controller.ShowPreviousScreen(false);
                    this.Controller.OrderNew.GetSauceOrModificators(
                        out this.Controller.AdditionalScreen,
                        out this.Controller.ChooseNames,
                        out this.Controller.ModificatorsDto,
                        out this.Controller.PromoDto);
                }

                // A non-empty command goes to the model; otherwise only the view is redrawn.
                if (!string.IsNullOrEmpty(this.Controller.Function))
                {
                    this.Controller.ComponentState = ControllerStates.CallModel;
                }
                else
                {
                    this.Controller.ComponentState = ControllerStates.UpdateView;
                }
            }
            else if (this.Controller.WindowState == WindowState.Tender)
            {
                // Not reached for this state, since Tender is handled above.
                this.Controller.ShowPreviousScreen(true);
                this.Controller.Function = this.Controller.OrderNew.SetSalesStateBack();
            }
            else if (this.Controller.WindowState == WindowState.QRCode)
            {
                this.Controller.ShowPreviousScreen(false);
            }
            else if (this.Controller.WindowState == WindowState.GiftCardMode)
            {
                // Clearing the command on leaving gift-card mode keeps a pending command from
                // being sent later.
                this.Controller.Function = string.Empty;
                this.Controller.ShowPreviousScreen(true);
            }
            else
            {
                this.Controller.ShowPreviousScreen(true);
            }

            // Checked after going back, so it uses the screen that is now shown.
            if (this.Controller.Screen == Id.SelectLunchLabel.ToString()
                || this.Controller.Screen == Id.SelectWorkLunchLabel.ToString())
            {
                this.Controller.StopListService.SetStopListFilter(StopListFilterTypes.Stop, string.Empty);
            }

            // Also checked after going back, so it applies only when the previous screen is the
            // product screen.
            if (this.Controller.WindowState == WindowState.Products)
            {
                this.Controller.WorkingTimestampService.ResetPaymentBeginningTime();
            }
        }
    }
}
