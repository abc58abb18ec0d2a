/*
 * Turns input in the combo chooser into a controller action. A confirmed choice with a valid
 * selection requests building that combo. A cancel sends "Назад". Both clear the caller's chooser
 * through the ref parameter, so the next input starts without one.
 */
using InterComponentContracts.Dto.Combo;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using ViewComponent.View;

namespace ViewComponent.Input.ReturnsActionAndState
{
	internal class ProcessChooseComboInput
	{
		public ActionAndState Process(string modalUserAction, ref GenericChooseItem<ComboChooseDto> genericChooseItem)
		{
			var output = new ActionAndState();

			genericChooseItem.ProcessInput(modalUserAction, out var comboChosen, out var comboCancelled);

			// A confirm with Selection below zero is ignored and keeps the chooser open.
			if (comboChosen && genericChooseItem.Selection >= 0)
			{
				output.ControllerUserAction = $"MakeComboFromSelected {genericChooseItem.SelectedItem.ComboCode}";
				output.ComponentState = States.SendUserActionToController;
				genericChooseItem = null;
			}
			else if (comboCancelled)
			{
				output.ControllerUserAction = Id.Назад.ToString();
				output.ComponentState = States.SendUserActionToController;
				genericChooseItem = null;
			}
			return output;
		}
	}
}
