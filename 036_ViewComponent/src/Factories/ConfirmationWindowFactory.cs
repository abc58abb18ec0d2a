/*
 * Produces confirmation popups as ErrorWindow instances built from the loaded screens and an
 * optional screen element name. Each Make method sets the ref message to an InternalMessage text
 * or a supplied text and builds the window from it. It then clears the caller's variable to an
 * empty string, so the caller's message holder is reset once the popup exists.
 */
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class ConfirmationWindowFactory
    {
        private readonly XElement loadedScreens;

        public ConfirmationWindowFactory(XElement loadedScreens)
        {
            this.loadedScreens = loadedScreens;
        }

        /// <summary>
        /// A null element name is passed straight to ErrorWindow, and ErrorWindow decides which
        /// layout that selects.
        /// </summary>
        public ModalWindow Create(string confirmMsg, string anotherElementName = null)
        {
            var result = new ErrorWindow(loadedScreens, anotherElementName)
            {
                Message = confirmMsg
            };

            return result;
        }

        public ModalWindow MakePrintChequeYesNoOrderNumModal(ref string confirmMsg, string printChequeOrderNum)
        {
            // The order number is placed into the ConfirmPrintOrder format string.
            confirmMsg = string.Format(InternalMessage.ConfirmPrintOrder, printChequeOrderNum);
            var result = Create(confirmMsg);
            confirmMsg = string.Empty;
            return result;
        }

        public ModalWindow MakeErrorAutoTransferChoiceModal(ref string confirmMsg)
        {
            confirmMsg = InternalMessage.OrderSaveError;
            // Uses the auto-transfer error popup layout instead of the default layout.
            var result = Create(confirmMsg, ScreenSystemId.popupAutoTransferError.ToString());
            confirmMsg = string.Empty;
            return result;
        }

        public ModalWindow MakeWriteOffFinishYesNoModal(ref string confirmMsg)
        {
            confirmMsg = InternalMessage.ConfirmProductsWriteOff;
            // Write-off confirmation uses the OK/Cancel popup layout, the same layout as the
            // employee limits prompt.
            var result = Create(confirmMsg, ScreenSystemId.confirmpopupOkCancel.ToString());
            confirmMsg = string.Empty;
            return result;
        }

        public ModalWindow MakeEmployeeLimitsYesNoModal(ref string confirmMsg, string limitsMessage)
        {
            confirmMsg = limitsMessage;
            var result = Create(confirmMsg, ScreenSystemId.confirmpopupOkCancel.ToString());
            confirmMsg = string.Empty;
            return result;
        }

        public ModalWindow MakeWriteOffCancelModal(ref string confirmMsg)
        {
            confirmMsg = InternalMessage.ConfirmWriteOffCancel;
            var result = Create(confirmMsg);
            confirmMsg = string.Empty;
            return result;
        }
    }
}
