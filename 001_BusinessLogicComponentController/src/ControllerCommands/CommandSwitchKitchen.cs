/*
 * Handles the kitchen switch command result. An Ok result carries XML that is deserialized into
 * SwitchTerminalResult. Without its error flag, the kitchen service applies the result and the
 * user is told the kitchen number and whether it was switched on or off. With the flag set, the
 * result's message or a generic balancer data error is shown. A failed command shows a call error.
 */
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Kitchen;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandSwitchKitchen : CommandBase
    {
        /// <summary>
        /// Required; the constructor throws ArgumentNullException when it is null.
        /// </summary>
        private readonly MultipleKitchenService multipleKitchenService;

        public CommandSwitchKitchen(
            BusinessLogicControllerComponent controller,
            MultipleKitchenService multipleKitchenService)
            : base(controller)
        {
            this.multipleKitchenService = multipleKitchenService ?? throw new ArgumentNullException(nameof(multipleKitchenService));
        }

        public override void CallResult(CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);

            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                SwitchTerminalResult result = XmlSerializerHelper.Deserialize<SwitchTerminalResult>(commandResult.Value);

                // The payload carries its own error flag, separate from the command result type.
                if (result.Error == false)
                {
                    // The switch is applied first; the number is then looked up by the group id
                    // from the same result.
                    this.multipleKitchenService.ProcessSwitchKitchen(result);

                    int kitchenNumber = this.multipleKitchenService.GetKitchenNumber(kitchenId: result.KitchenGroupId);
                    // KitchenGroupIsActive picks the text: true reports the kitchen switched on,
                    // false switched off.
                    string message = result.KitchenGroupIsActive
                        ? string.Format(InternalMessage.KitchenIsSuccessfullySwitchedOn, kitchenNumber)
                        : string.Format(InternalMessage.KitchenIsSuccessfullySwitchedOff, kitchenNumber);

                    Controller.ShowError(message, true);
                }
                else
                {
                    // A blank or whitespace message in the result falls back to the generic data
                    // error.
                    string message = !string.IsNullOrWhiteSpace(result.Message) ? result.Message : InternalMessage.KdsBalancerDataError;

                    Controller.ShowError(message, true);
                }
            }
            else
            {
                Controller.ShowError(InternalMessage.KdsBalancerCallError, true);
            }
        }
    }
}
