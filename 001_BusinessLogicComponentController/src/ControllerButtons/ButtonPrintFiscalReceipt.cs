/*
 * Handles a fiscal receipt request for an order at subtotal, and refuses a zero receipt total with
 * an error log. For an order that is already fiscalized, the tender type re-enters the controller
 * as a card or SBP add-tender action, or opens cash tender entry. Otherwise the order builds the
 * fiscal print command, which is also kept in BeforeAutoShiftDayFunction and runs behind the
 * preloader.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using Entities.Enums;

    public class ButtonPrintFiscalReceipt : ButtonBase
    {
        public ButtonPrintFiscalReceipt(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Orders not at the subtotal (paying) are ignored without any message.
            if (this.Controller.OrderNew.State != OrderState.SubTotal)
            {
                return;
            }

            if (this.Controller.OrderNew.ReceiptTotal == 0)
            {
                this.Controller.Log.Error("Заказ с нулевой ценой запрещен.");
                return;
            }

            // Everything after the prefix is the tender type, so 'PrintFiscalReceipt Card' gives
            // 'Card'; an action shorter than the prefix throws.
            var tenderType = this.Controller.ControllerUserAction.Substring("PrintFiscalReceipt ".Length);
            if (this.Controller.OrderNew.InternalOrder.IsFiscalized)
            {
                switch (tenderType)
                {
                    case "Card":
                        // Rewrites the action to add a tender for the full order total, for
                        // example 'AddTenderCard 350', and processes it at once through
                        // ProcessPosUserAction.
                        this.Controller.ControllerUserAction = "AddTenderCard " + this.Controller.OrderNew.InternalOrder.Total;
                        this.Controller.ProcessPosUserAction();
                        break;
                    case "Sbp":
                        this.Controller.ControllerUserAction = "AddTenderSbp " + this.Controller.OrderNew.InternalOrder.Total;
                        this.Controller.ProcessPosUserAction();
                        break;
                    case "Cash":
                        // Cash opens the tender screen, so the amount is entered by hand instead
                        // of being taken from the total.
                        this.Controller.ChangeScreen("Наличные", WindowState.Tender);
                        break;
                    // Any other tender type does nothing for a fiscalized order.
                    default:
                        break;
                }
            }
            else
            {
                this.Controller.Function = this.Controller.OrderNew.PrintFiscalReceipt(tenderType);
                this.Controller.BeforeAutoShiftDayFunction = this.Controller.Function;
                // The preloader is shown before the model call runs the print command.
                this.Controller.ChangeToPreloaderBeforeCallModel();
            }
        }
    }
}
