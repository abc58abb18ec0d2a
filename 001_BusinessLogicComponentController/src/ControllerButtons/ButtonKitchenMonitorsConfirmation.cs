/*
 * Confirms the kitchen monitor configuration. With at least one monitor selected, it builds the
 * turn-on command and goes back through the preloader; otherwise it asks for a selection.
 */
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    internal class ButtonKitchenMonitorsConfirmation : ButtonBase
    {
        /// <summary>
        /// Required. A null service makes the constructor throw ArgumentNullException.
        /// </summary>
        private readonly MultipleKitchenService multipleKitchenService;

        public ButtonKitchenMonitorsConfirmation(BusinessLogicControllerComponent controller, MultipleKitchenService controllerMultipleKitchenService) : base(controller)
        {
            multipleKitchenService = controllerMultipleKitchenService ?? throw new System.ArgumentNullException(nameof(controllerMultipleKitchenService));
        }

        public override void Action()
        {
            // Only this exact action string is handled. Any other leaves everything unchanged.
            if (Controller.ControllerUserAction == "KitchenMonitorsConfigurationConfirmed")
            {
                if (multipleKitchenService.IsAnyMonitorsSelected())
                {
                    Controller.Function = multipleKitchenService.CreateTurnOnKitchenCommand();
                    // The previous screen is restored before the switch to the preloader.
                    Controller.ShowPreviousScreen(false);
                    Controller.ChangeToPreloaderBeforeCallModel(true);
                }
                else
                {
                    Controller.ShowError(Brarovo.Front.Api.TordeNo.Common.InternalMessage.KitchenSelectMonitors, true);
                }
            }
        }
    }
}
