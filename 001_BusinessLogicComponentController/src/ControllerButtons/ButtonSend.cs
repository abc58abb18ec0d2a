/*
 * Builds one model command by joining, in order, three SetOrderExternalData commands for the
 * internal order. It then stores a copy of that command for retries and sets CallModel.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonSend : ButtonBase
    {
        public ButtonSend(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // The auto-order status starts as Undefined on every send.
            this.Controller.Function = this.Controller.OrderNew.InternalOrder.SetOrderExternalData(
                "AUTO_ORDER_STATUS",
                AutoOrderStatusTypes.Undefined.ToString());
            // Local time in the round-trip 'O' format, which includes fractional seconds and the
            // offset.
            this.Controller.Function += this.Controller.OrderNew.InternalOrder.SetOrderExternalData(
                "SaveTime",
                DateTime.Now.ToString("O"));
            // True if any of the five order logics reports a payment terminal, stored as the text
            // 'True' or 'False'.
            this.Controller.Function += this.Controller.OrderNew.InternalOrder.SetOrderExternalData(
                "IsPaymentTerminal",
                (this.Controller.OrderNew.DriveThruLogic.IsPaymentTerminal()
                 ||
                 this.Controller.OrderNew.CounterLogic.IsPaymentTerminal()
                 ||
                 this.Controller.OrderNew.WalkUpWindowLogic.IsPaymentTerminal()
                 ||
                 this.Controller.OrderNew.CafeLogic.IsPaymentTerminal()
                 ||
                 this.Controller.OrderNew.ColdKiosk.IsPaymentTerminal()).ToString());
            // Kept so that ButtonRetryTransfer can replay exactly this command, including the
            // original SaveTime.
            this.Controller.AutoTransferOrderFunctionForRetry = this.Controller.Function;
            this.Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
