/*
 * Handles setting the order's price category. On success in outsource discount mode, the receipt
 * lines are redrawn, the Products screen opens for the Additional id and Multiplier is set to -1;
 * failure shows an error and removes the order if it is empty.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandSetOrderPriceCategory : CommandBase
    {
        public CommandSetOrderPriceCategory(BusinessLogicControllerComponent controller): base(controller) {}
        
        public override void CallResult(CommandResult commandResult)
        {
            // Outside outsource discount mode, an Ok result changes nothing here.
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                if (Controller.OrderNew.IsOutsourceDiscountMode)
                {
                    Controller.OrderNew.UpdateReceiptLines(Controller.OrderNew.State == Entities.Enums.OrderState.Sales, false, null, ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);
                    Controller.ChangeScreen(Id.Additional.ToString(), Entities.Enums.WindowState.Products, false);
                    Controller.Multiplier = -1;
                }
            }
            else
            {
                Controller.ShowError(InternalMessage.PriceCategorySetError);
                Controller.DeleteOrderIfEmpty();
            }
        }
    }
}
