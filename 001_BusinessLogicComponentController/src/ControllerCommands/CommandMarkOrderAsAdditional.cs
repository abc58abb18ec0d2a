/*
 * Handles the reply to marking an order as additional, that is, as part of a multi-order. After
 * the shared order state update, success goes on with the pending POS user action, and failure
 * rolls the order back and reports the error.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandMarkOrderAsAdditional : CommandBase
    {
        public CommandMarkOrderAsAdditional(BusinessLogicControllerComponent controller) : base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            OrderStateHandler(commandResult);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.ProcessPosUserAction();
            }
            else
            {
                // For the cash, card and delivery total actions, the order is put back into Sales
                // and the previous screen is restored, so the cashier can keep editing.
                if (Controller.ControllerUserAction == Id.Наличные.ToString() ||
                    Controller.ControllerUserAction == Id.ОплатаКартой.ToString() ||
                    Controller.ControllerUserAction == Id.ИтогДоставка.ToString())
                {
                    Controller.OrderNew.State = OrderState.Sales;
                    Controller.ShowPreviousScreen(false);
                }
                // The fallback text says that the multi-order could not be created.
                var showedMessage = commandResult.IsMessageNeedToShowInUi
                    ? commandResult.ErrorMessage
                    : "Не удалось создать мульти-заказ.";
                Controller.ShowError(showedMessage);
            }
        }
    }
}
