/*
 * Turns a GetProductInfo reply into the product info window. The XML value is deserialized, and a
 * non-blank description is stored on the controller with its image before the screen switches to
 * ProductInfo; a failed reply shows the model's error message.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandGetProductInfo : CommandBase
    {
        public CommandGetProductInfo(BusinessLogicControllerComponent controller) : base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                var getProductInfoCommandResult = XmlSerializerHelper.Deserialize<GetProductInfoCommandResult>(commandResult.Value);
                // A blank or whitespace description counts as no info, even if an image came back,
                // and an error is shown instead of an empty window.
                if (!string.IsNullOrWhiteSpace(getProductInfoCommandResult.Description))
                {
                    Controller.ProductInfoText = getProductInfoCommandResult.Description;
                    Controller.ProductInfoImage = getProductInfoCommandResult.Image;
                    Controller.ChangeScreen(string.Empty, WindowState.ProductInfo);
                }
                else
                {
                    Controller.ShowError(InternalMessage.NoProductDescription);
                }
            }
            else
            {
                Controller.ShowError(commandResult.ErrorMessage);
            }
        }
    }
}
