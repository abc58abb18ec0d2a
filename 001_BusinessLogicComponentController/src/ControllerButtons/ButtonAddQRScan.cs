/*
 * Handles QR scanning, where the scanned code is token 1 of the action text. In outsource discount
 * mode scanning is refused unless the order is Finished. The same mode checks as manual entry
 * apply: sales allowed, and no write-off, employee food, storno, delivery or non-fiscal payment. A
 * New or Finished order is first switched to sales, while a Sales order gets the code added.
 * Errors are shown, and otherwise a produced command moves the controller to CallModel.
 */
using System;
using System.Linq;

using Entities.Enums;

using NLog;

using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки добавления позиции qr-кодом в заказе
    /// </summary>
    public class ButtonAddQRScan : ButtonBase
    {
        public ButtonAddQRScan(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Unlike manual entry, an empty token 1 is passed to AddQr unchecked.
            string[] splittedCommand = Controller.ControllerUserAction.Split(' ').ToArray();
            // Cleared up front so only this press decides between showing an error and calling the
            // model.
            Controller.Function = string.Empty;
            Controller.ErrorMsg = string.Empty;

            // This check comes before the sales-mode checks, so in outsource discount mode its
            // message wins.
            if (Controller.OrderNew.IsOutsourceDiscountMode && Controller.OrderNew.State != OrderState.Finished)
            {
                Controller.ErrorMsg = InternalMessage.QrScanningNotAvailable;
            }
            else
            {
                if (Controller.IsSalesAllowed() && !Controller.OrderNew.IsPosInWriteOffMode
                && !Controller.OrderNew.IsEmployeeFood && !Controller.OrderNew.IsStornoProducts
                && !Controller.OrderNew.IsDeliveryOrder && !Controller.OrderNew.IsNonFiscalPaymentMode)
                {
                    if (Controller.OrderNew.State == OrderState.New
                        || Controller.OrderNew.State == OrderState.Finished)
                    {
                        Controller.Function = Controller.SetSalesStateNewAndGetFunc(false, false, true, false);
                        Controller.GoSubTotalIfNoErrors = string.Empty;
                    }
                    else if (Controller.OrderNew.State == OrderState.Sales)
                    {
                        // Any other state, such as SubTotal, leaves both fields empty and nothing
                        // happens.
                        Controller.Function = Controller.OrderNew.AddQr(splittedCommand[1], out Controller.ErrorMsg);
                    }
                }
                else
                {
                    Controller.ErrorMsg = InternalMessage.QrCodeAddingNotAvailable;
                }
            }

            if (!string.IsNullOrEmpty(Controller.ErrorMsg))
            {
                Controller.ShowError(Controller.ErrorMsg, true);
            }
            else if (!string.IsNullOrEmpty(Controller.Function))
            {
                Controller.ComponentState = ControllerStates.CallModel;
            }
        }
    }
}
