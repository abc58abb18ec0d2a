/*
 * Handles the result of printing the order items. After the shared order state update, success
 * applies the order returned as XML, and failure may return the order to Sales before showing an
 * error asking the cashier to check the stop list.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandPrintOrderItems : CommandBase
    {
        public CommandPrintOrderItems(BusinessLogicControllerComponent controller): base(controller) {}

        public override void CallResult(CommandResult commandResult)
        {
            OrderStateHandler(commandResult);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // WaitForOrderUpdate is set before the returned order is applied. An empty value
                // only logs that the order data is missing and leaves this state in place.
                Controller.ComponentState = ControllerStates.WaitForOrderUpdate;
                if (!string.IsNullOrWhiteSpace(commandResult.Value))
                {
                    var printResult = XmlSerializerHelper.Deserialize<OrderDto>(commandResult.Value);
                    Controller.ProcessOrderChanged(printResult);
                }
                else
                    Controller.Log.Error("Данные о заказе отсутствуют.");
            }
            else
            {
                if (Controller.ControllerUserAction == Id.Наличные.ToString() ||
                    Controller.ControllerUserAction == Id.ОплатаКартой.ToString() ||
                    Controller.ControllerUserAction == Id.ИтогДоставка.ToString())
                {
                    // For the cash, card and delivery total actions, the order goes back to Sales
                    // and its receipt lines are rebuilt; the first argument is true because the
                    // state was just set.
                    Controller.OrderNew.State = OrderState.Sales;
                    Controller.OrderNew.UpdateReceiptLines(Controller.OrderNew.State == OrderState.Sales, false, null, ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);
                }
                Controller.ShowError(InternalMessage.DishPrintErrorCheckStopList);
            }
        }
    }
}
