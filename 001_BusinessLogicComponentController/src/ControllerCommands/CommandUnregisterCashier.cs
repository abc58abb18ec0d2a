/*
 * Handles the cashier logout result. On success, the terminal data is marked as having no logged
 * cashier, serialized again to XML, and a new order replaces the old one. On failure, the error
 * text is shown.
 */
using Entities.DirtyModels;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandUnregisterCashier : CommandBase
    {
        public CommandUnregisterCashier(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void CallResult(InterComponentContracts.Dto.CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.CashTerminalData.CashierName = string.Empty;
                Controller.CashTerminalData.IsCashierLogged = false;
                // Serialized after both changes so the stored XML matches the updated terminal
                // data.
                Controller.SerializedTerminalData = XmlSerializerHelper.Serialize(Controller.CashTerminalData);
                // A new OrderNew bound to the controller replaces the previous cashier's order.
                Controller.OrderNew = new OrderNew(Controller);
                Controller.ConfirmMsg = string.Empty;
            }
            else
            {
                // Passes false as the second argument here, while the other handlers pass true.
                Controller.ShowError(commandResult.ErrorMessage, false);
            }
        }
    }
}
