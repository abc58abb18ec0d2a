/*
 * Handles the result of refunding the current order's products. An Error shows the model's message
 * or a refund-not-possible text and stops there. Any other result redraws the receipt lines,
 * closes the modal window and two screens, reports success and removes all items, and then the
 * order itself is deleted through the model.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandStornoCurrentOrderProducts : CommandBase
    {
        public CommandStornoCurrentOrderProducts(BusinessLogicControllerComponent controller): base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            // Only Error counts as a failure. Ok and Warning are treated as a completed refund.
            switch (commandResult.CommandResultType)
            {
                case CommandResultTypes.Error:
                {
                    var showedMessage = commandResult.IsMessageNeedToShowInUi
                        ? commandResult.ErrorMessage
                        : InternalMessage.RefundNotPossible;
                    Controller.ShowError(showedMessage);
                    return;
                }
                default:
                {
                    Controller.OrderNew?.UpdateReceiptLines(Controller.OrderNew.State == Entities.Enums.OrderState.Sales, false, null, ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);
                    Controller.RemoveModalWindow();
                    Controller.ShowPreviousScreen(true);
                    Controller.ShowPreviousScreen(true);
                    Controller.ShowError(InternalMessage.RefundCompletedSuccessfully);
                    Controller.OrderNew.DeleteAllItems(out Controller.Function);
                    break;
                }
            }

            // Reached only from the non-Error branch, because the Error case returns; the model is
            // then called with the delete order command.
            Controller.Function = Controller.OrderNew.DeleteOrder();
            Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
