/*
 * Opens the QR code reading screen unless the register is in a mode where QR scanning is refused.
 */
using System;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Переход на экран чтения QR-кода.
    /// </summary>
    public class ButtonEnterQR : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonEnterQR(BusinessLogicControllerComponent controller) : base(controller) {}
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // Employee food, refund by product, delivery and outsource discount modes each block
            // scanning with the same error.
            if (Controller.IsEmployeeFoodMode || Controller.IsRefundByProductMode ||
                Controller.IsDeliveryMode || Controller.OrderNew.IsOutsourceDiscountMode)
            {
                Controller.ShowError(InternalMessage.QrScanningNotAllowedHere, true);
            }
            else
            {
                // The user action string itself is passed as the screen id.
                Controller.ChangeScreen(Controller.ControllerUserAction, WindowState.QRCode);
            }
        }
        //---------------------------------------------------------------------------
    }
}
