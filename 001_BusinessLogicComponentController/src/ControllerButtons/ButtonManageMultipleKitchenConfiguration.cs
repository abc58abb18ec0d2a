/*
 * Switches the first or second kitchen on or off in multi-kitchen mode. ParseKitchen maps the
 * pressed action to a kitchen number, which is then checked against the state reported by
 * MultipleKitchenService. Switching on builds a terminals-request command that is sent to the
 * model behind the preloader. Switching off requires all kitchens to be on; it stores a turn-off
 * command and opens a confirmation window instead of calling the model. A refused case shows an
 * error and only refreshes the view.
 */
using Entities;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonManageMultipleKitchenConfiguration : ButtonBase
    {
        private readonly MultipleKitchenService multipleKitchenService;

        public ButtonManageMultipleKitchenConfiguration(BusinessLogicControllerComponent controller,
            MultipleKitchenService multipleKitchenService) : base(controller)
        {
            this.multipleKitchenService = multipleKitchenService ?? throw new ArgumentNullException(nameof(multipleKitchenService));
        }

        public override void Action()
        {
            // В случае если FrontPOS не поддерживает мультикухню, нажатия не реагируем
            if (!multipleKitchenService.IsMultipleKitchenSupportEnabled) return;

            string function = string.Empty;
            // ParseKitchen runs before the switch and throws ArgumentException for any action
            // other than the four kitchen action names.
            var kitchenNumber = ParseKitchen(Controller.ControllerUserAction);


            switch (Controller.ControllerUserAction)
            {
                case "ВклКухнОдин":
                case "ВклКухнДва":
                    if (multipleKitchenService.IsKitchenEnabled(kitchenNumber))
                    {
                        // The "D" format puts the enum's numeric value into the message rather
                        // than its name.
                        Controller.ShowError(string.Format(InternalMessage.KitchenIsAlreadySwitchedOn, kitchenNumber.ToString("D")));
                        break;
                    }

                    function = multipleKitchenService.CreateGetKitchenTerminalsCommand(kitchenNumber);
                    break;
                case "ВыклКухнОдин":
                case "ВыклКухнДва":
                    if (!multipleKitchenService.IsKitchenEnabled(kitchenNumber))
                    {
                        var message = string.Format(InternalMessage.KitchenIsAlreadySwitchedOff, kitchenNumber.ToString("D"));
                        Controller.ShowError(message);
                        break;
                    }

                    // A kitchen can be switched off only while IsAllKitchenEnabled reports true;
                    // otherwise an error is shown and nothing else is stored.
                    if (!multipleKitchenService.IsAllKitchenEnabled())
                    {
                        Controller.ShowError(InternalMessage.KitchenCannotBeSwitchedOff);
                        break;
                    }

                    // The turn-off command goes straight into Controller.Function and the local
                    // function stays empty. The method therefore ends with UpdateView while the
                    // confirmation window is shown, and the model is not called here.
                    Controller.Function = multipleKitchenService.CreateTurnOffKitchenCommand(kitchenNumber);
                    Controller.ConfirmMsg = string.Format(InternalMessage.KitchenToSwitchOff, kitchenNumber.ToString("D"));
                    Controller.ChangeScreen(string.Empty, WindowState.KitchenTurnOffConfirmation, true);
                    break;
                default:
                    Controller.Log.Warn("Unsupported controller user action.");
                    break;
            }

            // Only the switch-on path fills the local function, which is handed to the model
            // through the preloader screen.
            if (!string.IsNullOrWhiteSpace(function))
            {
                Controller.Function = function;
                Controller.ChangeToPreloaderBeforeCallModel();
                return;
            }

            // Reached after any error, an unsupported action or the turn-off confirmation, so the
            // view is only redrawn.
            Controller.ComponentState = ControllerStates.UpdateView;
        }

        private static KitchenNumber ParseKitchen(string action)
        {
            switch (action)
            {
                case "ВклКухнОдин":
                case "ВыклКухнОдин":
                    return KitchenNumber.First;

                case "ВклКухнДва":
                case "ВыклКухнДва":
                    return KitchenNumber.Second;

                default:
                    throw new ArgumentException("It is not possible to convert the value: " + action + " to the kitchen number");

            }
        }
    }
}
