/*
 * Assembles the CashierInfo header model for the cash terminal from terminal data, passed-in mode
 * flags and timings. Create copies the cashier, cash number, section and backup terminal name. It
 * picks a status image from the register state and login state, and it derives one mode message by
 * priority. OperationTimer is always "30", and each call to Create registers the name "Cashier"
 * with GridHelper.
 */
using System;
using Entities.DirtyModels;
using InterComponentContracts.Dto;
using InterComponentContracts.Models;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    public class CashierInfoFactory
    {
        private readonly CashTerminalData terminalData;
        private readonly string sizePortion;
        private readonly DriveThruScreen driveThruScreen;
        private readonly int multiplier;
        private readonly bool isPosInWriteOffMode;
        private readonly bool isStornoProductMode;
        private readonly bool isNonFiscalPaymentMode;
        private readonly BumpTerminalDto activeBumpTerminal;
        private readonly DateTime? paymentBeginningTime;
        private readonly DateTime? orderCreationTime;

        public CashierInfoFactory(CashTerminalData terminalData, string sizePortion,
            DriveThruScreen driveThruScreen, int multiplier, bool isPosInWriteOffMode, bool isStornoProductMode, bool isNonFiscalPaymentMode, BumpTerminalDto activeBumpTerminal,
                DateTime? orderCreationTime, DateTime? paymentBeginningTime)
        {
            this.terminalData = terminalData;
            this.sizePortion = sizePortion;
            this.driveThruScreen = driveThruScreen;
            this.multiplier = multiplier;
            this.isPosInWriteOffMode = isPosInWriteOffMode;
            this.isStornoProductMode = isStornoProductMode;
            this.activeBumpTerminal = activeBumpTerminal;
            this.orderCreationTime = orderCreationTime;
            this.paymentBeginningTime = paymentBeginningTime;
            this.isNonFiscalPaymentMode = isNonFiscalPaymentMode;
        }

        public CashierInfo Create()
        {
            var result = new CashierInfo();
            result.StatusImage = SetStatusImage();
            result.OperationTimer = "30";
            result.Employee = terminalData.CashierName;
            result.SizePortion = sizePortion;
            result.CashNumber = terminalData.CashNumber;
            result.OrderCreationTime = orderCreationTime;
            result.PaymentBeginningTime = paymentBeginningTime;
            result.CashType = terminalData.RestaurantSectionName;

            // When there is no drive-thru screen, the order count is empty.
            result.OrderCount = driveThruScreen != null ? driveThruScreen.notifiedCount : string.Empty;

            result.Status = terminalData.BackupCashTerminalName;

            // A value of -1 means no multiplier and is shown as empty; for example, 3 is shown as
            // "3".
            result.Count = (multiplier != -1) ? multiplier.ToString() : String.Empty;

            // Only the first matching mode is shown, in this order: write-off, storno product,
            // non-fiscal payment, then the active bump terminal's code and name. When none
            // applies, the message stays empty.
            result.Message = String.Empty;
            if (isPosInWriteOffMode)
                result.Message = "Касса в режиме списания";
            else if (isStornoProductMode)
                result.Message = "Касса в режиме возмещения";
            else if (isNonFiscalPaymentMode)
                result.Message = "Касса в НЕФИСКАЛЬНОМ режиме";
            else if (activeBumpTerminal != null)
                result.Message = $"{activeBumpTerminal.Code} {activeBumpTerminal.Name}";

            GridHelper.AddName("Cashier");

            return result;
        }

        /// <summary>
        /// Conditions are checked in order and the first matching image wins. Without a configured
        /// register, the status is ignored and login alone chooses posopen or userlogged. With a
        /// register, a null status gives posnotstarted, 0 gives posclosed, 1 gives posopen or
        /// userlogged, and 2 gives the two time-blocked images. Any other status gives an empty
        /// string.
        /// </summary>
        private string SetStatusImage()
        {
            var result = String.Empty;
            if (terminalData.CashRegisterStatus == null && terminalData.IsConfigWithCashRegister)
            {
                result = "posnotstarted.png";
            }
            else if (terminalData.CashRegisterStatus == 0 && terminalData.IsConfigWithCashRegister)
            {
                result = "posclosed.png";
            }
            else if ((terminalData.CashRegisterStatus == 1 || !terminalData.IsConfigWithCashRegister) && !terminalData.IsCashierLogged)
            {
                result = "posopen.png";
            }
            else if ((terminalData.CashRegisterStatus == 1 || !terminalData.IsConfigWithCashRegister) && terminalData.IsCashierLogged)
            {
                result = "userlogged.png";
            }
            else if (terminalData.CashRegisterStatus == 2 && !terminalData.IsCashierLogged)
            {
                result = "timeblocked.png";
            }
            else if (terminalData.CashRegisterStatus == 2 && terminalData.IsCashierLogged)
            {
                result = "timeblockeduserlogged.png";
            }
            return result;
        }
    }
}
