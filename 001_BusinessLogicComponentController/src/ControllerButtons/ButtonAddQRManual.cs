/*
 * Handles manual QR entry, where the code is token 1 of the action text. An empty code sets an
 * error. So does a mode that blocks QR adding: sales not allowed, write-off, employee food,
 * storno, delivery or non-fiscal payment. Otherwise a New or Finished order is first switched to
 * sales, and a Sales order gets the code added. An error is shown first; only without one does a
 * produced command move the controller to CallModel.
 */
using System;
using System.Linq;

using Entities.Enums;

using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки добавления позиции qr-кодом в заказе [Ручной ввод]
    /// </summary>
    public class ButtonAddQRManual : ButtonBase
    {
        public ButtonAddQRManual(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Action text ending in a single space splits into a name and an empty token, which
            // gives the empty-value error below.
            string[] splittedCommand = Controller.ControllerUserAction.Split(' ').ToArray();
            // Both are cleared so values left by an earlier button cannot cause a stale error or
            // model call.
            Controller.Function = string.Empty;
            Controller.ErrorMsg = string.Empty;

            if (string.IsNullOrEmpty(splittedCommand[1]))
            {
                Controller.ErrorMsg = InternalMessage.EmptyValueNotAllowed;
            }
            else
            {
                if (Controller.IsSalesAllowed() && !Controller.OrderNew.IsPosInWriteOffMode
                    && !Controller.OrderNew.IsEmployeeFood && !Controller.OrderNew.IsStornoProducts
                    && !Controller.OrderNew.IsDeliveryOrder && !Controller.OrderNew.IsNonFiscalPaymentMode)
                {
                    // Other states such as SubTotal set neither a command nor an error, so the
                    // press has no effect.
                    if (Controller.OrderNew.State == OrderState.New
                        || Controller.OrderNew.State == OrderState.Finished)
                    {
                        Controller.Function = Controller.SetSalesStateNewAndGetFunc(false, false, true, false);
                        Controller.GoSubTotalIfNoErrors = string.Empty;
                    }
                    else if (Controller.OrderNew.State == OrderState.Sales)
                    {
                        // AddQr writes its error straight into Controller.ErrorMsg, which the
                        // check below reads.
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
