/*
 * Edits the two kitchen monitor lists through MultipleKitchenService. The first token of the user
 * action picks add, remove or selection, and selection actions carry a list index as the second
 * token. Every handled or unknown action ends with a view refresh, but nothing happens when
 * multiple kitchen support is off.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonEditKitchenMonitorsList : ButtonBase
    {
        /// <summary>
        /// Required. The constructor throws ArgumentNullException when it is null.
        /// </summary>
        private readonly MultipleKitchenService multipleKitchenService;

        public ButtonEditKitchenMonitorsList(BusinessLogicControllerComponent controller, MultipleKitchenService multipleKitchenService) : base(controller)
        {
            this.multipleKitchenService = multipleKitchenService ?? throw new ArgumentNullException(nameof(multipleKitchenService));
        }

        public override void Action()
        {
            // Returns before ComponentState is touched, so the view is not refreshed either.
            if (!multipleKitchenService.IsMultipleKitchenSupportEnabled)
                return;

            string[] arguments = Controller.ControllerUserAction.Split(' ');
            switch (arguments[0])
            {
                case "ДобВсеКухнМон":
                    multipleKitchenService.AddAllMonitors();
                    break;
                case "ДобВыбрКухнМон":
                    multipleKitchenService.AddSelectedMonitor();
                    break;
                case "УдалВсеКухнМон":
                    multipleKitchenService.RemoveAllMonitors();
                    break;
                case "УдалВыбрКухнМон":
                    multipleKitchenService.RemoveSelectedMonitor();
                    break;
                case "КухнМонВыбрЛев":
                    // ParseIndex reads the second token, so "КухнМонВыбрЛев 3" selects index 3 in
                    // the left list.
                    multipleKitchenService.ProcessLeftListSelection(ParseIndex(Controller.ControllerUserAction));
                    break;
                case "КухнМонВыбрПрав":
                    multipleKitchenService.ProcessRightListSelection(ParseIndex(Controller.ControllerUserAction));
                    break;
                default:
                    // Unknown actions are only logged, and the view is still refreshed below.
                    Controller.Log.Warn("Unsupported controller user action {@Action}.", Controller.ControllerUserAction);
                    break;
            }

            Controller.ComponentState = ControllerStates.UpdateView;
        }

        private static int ParseIndex(string action) => int.Parse(action.Split(' ')[1]);
    }
}
