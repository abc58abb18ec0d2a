/*
 * Maps a receipt selection to a controller action, checked in order. The exact action "Check" is
 * forwarded as is. On the screen "УпрСтопЛистПрод" the action gets the prefix "StopListSelected ".
 * Otherwise it becomes "Selected " plus the action, and grillMenuData.ResetTab() is called. Every
 * branch sets SendUserActionToController.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    using global::ViewComponent.View;

    internal class ProcessReceiptSelected
    {
        public ActionAndState Process(string screenName, GrillMenuData grillMenuData, string receiptAction)
        {
            var actionAndState = new ActionAndState();

            if (receiptAction == "Check")
            {
                actionAndState.ControllerUserAction = receiptAction;
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (screenName == "УпрСтопЛистПрод")
            {
                actionAndState.ControllerUserAction = "StopListSelected " + receiptAction;
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else
            {
                actionAndState.ControllerUserAction = "Selected " + receiptAction;
                actionAndState.ComponentState = States.SendUserActionToController;
                grillMenuData.ResetTab();
            }

            return actionAndState;
        }
    }
}
