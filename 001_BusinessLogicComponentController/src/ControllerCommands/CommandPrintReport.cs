/*
 * Clears ReportText for every result. Success returns the window to Products and redraws the view,
 * while failure shows the model's error through ShowError with false.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandPrintReport : CommandBase
    {
        public CommandPrintReport(BusinessLogicControllerComponent controller): base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            Controller.ReportText = string.Empty;
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // WindowState is set directly here rather than through ChangeScreen.
                Controller.WindowState = WindowState.Products;
                Controller.ComponentState = ControllerStates.UpdateView;
            }
            else Controller.ShowError(commandResult.ErrorMessage, false);
        }
    }
}
