/*
 * Maps a modal choice to a controller action: "Отмена" sends "Назад", "Включить" and "Отключить"
 * send the always-on-top commands. Any other input returns the ActionAndState unchanged from
 * construction.
 */
namespace ViewComponent.Input.ReturnsActionAndState
{
	internal class AlwaysOnTopChoiceInput
	{
		public ActionAndState Process(string modalUserAction)
		{
			var output = new ActionAndState();
			switch (modalUserAction)
			{
				case "Отмена":
					output.ControllerUserAction = "Назад";
					output.ComponentState = States.SendUserActionToController;
					break;
				case "Включить":
					output.ControllerUserAction = "AlwaysOnTopOn";
					output.ComponentState = States.SendUserActionToController;
					break;
				case "Отключить":
					output.ControllerUserAction = "AlwaysOnTopOff";
					output.ComponentState = States.SendUserActionToController;
					break;
			}
			return output;
		}
	}
}
