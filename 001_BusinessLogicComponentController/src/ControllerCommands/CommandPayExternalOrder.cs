/*
 * When an external order is paid successfully, closes screens, saves the order id for the
 * multi-order and finishes the order; a failure shows the mobile-order completion error.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandPayExternalOrder : CommandBase
    {
        public CommandPayExternalOrder(BusinessLogicControllerComponent controller) : base(controller)
        {
        }

        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.ShowPreviousScreen(false);
                // Outside drive-thru a second screen is closed. In drive-thru, the model is
                // instead asked again for the saved auto orders.
                if (Controller.WindowState != WindowState.DriveThru)
                    Controller.ShowPreviousScreen(false);
                else
                {
                    Controller.Function = Controller.OrderNew.GetSavedAutoOrders(false);
                    Controller.ComponentState = ControllerStates.CallModel;
                }

                Controller.SaveOrderIdForMultiOrder();
                Controller.FinishOrder();
            }
            else
                Controller.ShowError(InternalMessage.MobileOrderCompletionFailed);
        }
    }
}
