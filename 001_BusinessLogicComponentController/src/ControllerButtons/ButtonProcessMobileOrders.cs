/*
 * Routes the mobile-order buttons by matching the exact user action text. Opening the mobile order
 * list first checks that sales are allowed and that no order is in sales or subtotal. Paging, row
 * selection, search and the CallSelectedMobileOrder, SaveMobileOrder and PayMobileOrder steps go
 * through the injected MobileOrdersService. Cancel, unlock and list-refresh steps put a model
 * command in Function and set CallModel. An action that matches no case passes through the switch
 * with no effect.
 */
using System;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonProcessMobileOrders : ButtonBase
    {
        /// <summary>
        /// Receives the paging, selection, search, call, save and pay requests for the mobile order
        /// list.
        /// </summary>
        private readonly MobileOrdersService mobileOrdersService;

        /// <summary>
        /// Both arguments are required; null for either one throws ArgumentNullException.
        /// </summary>
        public ButtonProcessMobileOrders(BusinessLogicControllerComponent controller,
                                         MobileOrdersService mobileOrdersService)
            : base(controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            this.mobileOrdersService =
                mobileOrdersService ?? throw new ArgumentNullException(nameof(mobileOrdersService));
        }

        public override void Action()
        {
            OrderNew orderNew = this.Controller.OrderNew;

            // Cases are tested in order; the two cases with when clauses catch actions that carry
            // arguments, such as a row digit or search text.
            switch (this.Controller.ControllerUserAction)
            {
                case "МобЗаказ":
                    // Sales permission is checked before the order state, so a disallowed sale
                    // shows its own error even while an order is open.
                    if (!this.Controller.IsSalesAllowed())
                    {
                        this.Controller.ShowError(this.Controller.GetSalesErrorMessage());
                    }
                    else if (orderNew.State == OrderState.Sales || orderNew.State == OrderState.SubTotal)
                    {
                        // An order in Sales or SubTotal must be finished before mobile orders can
                        // be opened.
                        this.Controller.ShowError(InternalMessage.ActiveOrderExistsCompleteFirst);
                    }
                    else
                    {
                        // The mobile order screen opens, and the list command is queued in the
                        // same step.
                        this.Controller.ChangeScreen(string.Empty, WindowState.MobileOrder);
                        this.Controller.Function = orderNew.GetMobileOrdersCommand();
                        this.Controller.ComponentState = ControllerStates.CallModel;
                    }

                    break;
                case "МобЗакВыз":
                    // No Function or ComponentState is set in this case, and the same holds for
                    // the save and pay cases.
                    mobileOrdersService.CallSelectedMobileOrder(orderNew);
                    break;
                case "МобЗакОтм":
                    this.Controller.Function = this.Controller.CancelMobileOrder();
                    this.Controller.ComponentState = ControllerStates.CallModel;

                    break;
                case var _ when this.Controller.ControllerUserAction.StartsWith("MobileOrder"):
                    // Only the single character at index 12 is read as the row, so 'MobileOrder 3'
                    // gives '3' - '0' = 3; an action shorter than 13 characters throws.
                    int numRow = this.Controller.ControllerUserAction[12] - '0';
                    mobileOrdersService.SelectOrder(numRow);
                    // Selecting a row is followed by a view update only, with no model call.
                    this.Controller.ComponentState = ControllerStates.UpdateView;

                    break;
                case "МобЗакВверх":
                    mobileOrdersService.PreviousPage();
                    this.Controller.ComponentState = ControllerStates.UpdateView;

                    break;
                case "МобЗакВниз":
                    mobileOrdersService.NextPage();
                    this.Controller.ComponentState = ControllerStates.UpdateView;

                    break;
                case "МобЗакОбнвСпис":
                    this.Controller.Function = orderNew.GetMobileOrdersCommand();
                    this.Controller.ComponentState = ControllerStates.CallModel;

                    break;
                case "МобЗакПоискЗак":
                    this.Controller.ChangeScreen(string.Empty, WindowState.SearchMobileOrder);
                    break;
                case "ОтменМобЗак":
                    // The command to delete the call lock of the internal order comes from the
                    // order itself.
                    this.Controller.Function = orderNew.InternalOrder.DeleteMobileOrderCallLock();
                    this.Controller.ComponentState = ControllerStates.CallModel;

                    break;
                case "СохранМобЗак":
                    mobileOrdersService.SaveMobileOrder(orderNew);
                    break;
                case "ОтменОплМоб":
                    this.Controller.Function = orderNew.DeletePaymentLock();
                    // Both unlock commands are joined into one Function string, the payment lock
                    // first, so that a single model call carries both.
                    this.Controller.Function += orderNew.InternalOrder.DeleteMobileOrderCallLock();
                    this.Controller.ComponentState = ControllerStates.CallModel;

                    break;
                case "ОплМоб":
                    mobileOrdersService.PayMobileOrder(orderNew);
                    break;
                case "МобЗакДостЗак":
                // Both actions return to the previous screen and reload the mobile order list.
                case "НазадМобЗаказ":
                    this.Controller.ShowPreviousScreen();
                    this.Controller.Function = orderNew.GetMobileOrdersCommand();
                    this.Controller.ComponentState = ControllerStates.CallModel;

                    break;
                case "МобЗакОтменныеЗаказы":
                    // A fixed command with a trailing space and no arguments.
                    this.Controller.Function = "GetCancelledCachedMobileOrders ";
                    this.Controller.ComponentState = ControllerStates.CallModel;

                    break;
                case var _ when this.Controller.ControllerUserAction.StartsWith("SearchMobileOrder"):
                    // Only the second space-separated token becomes the search text, so text after
                    // a further space is ignored, and an action without a space throws; the list
                    // is then reloaded.
                    mobileOrdersService.SetSearch(this.Controller.ControllerUserAction.Split(' ')[1]);
                    this.Controller.Function = orderNew.GetMobileOrdersCommand();
                    this.Controller.ComponentState = ControllerStates.CallModel;
                    break;
            }
        }
    }
}
