/*
 * Maps report-screen buttons to controller commands. "ОтчНазад" gives "ReportMarkupCancelled",
 * "Распеч" gives "PrintReport " plus reportId, and "Сохран" packs name and text as
 * "SaveToFile|name|text". Any other input returns the ActionAndState as constructed, with no
 * action set here.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
    internal class ProcessReportInput
    {
        public ActionAndState Process(string input, string reportId, string reportName, string reportText)
        {
            var actionAndState = new ActionAndState();

            if (input == "ОтчНазад")
            {
                actionAndState.ControllerUserAction = "ReportMarkupCancelled";
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (input == "Распеч")
            {
                actionAndState.ControllerUserAction = "PrintReport " + reportId;
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            else if (input == "Сохран")
            {
                actionAndState.ControllerUserAction = "SaveToFile|" + reportName + "|" + reportText;
                actionAndState.ComponentState = States.SendUserActionToController;
            }
            
            return actionAndState;
        }
    }
}
