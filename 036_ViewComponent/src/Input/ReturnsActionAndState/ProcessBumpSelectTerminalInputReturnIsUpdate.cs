/*
 * Handles input while a bump terminal is being chosen and turns it into a controller action.
 * ProcessBumpTerminalSelectionInput first reads the input and may store a numeric choice in
 * storno.SelectedBumpTerminalIndex. The choice window is then synced to that index. Confirming
 * sends the chosen terminal's external operation. Cancelling or "Обновить" sends a navigation or
 * refresh action. Every one of these three outcomes resets the index to 0.
 */
using Entities.DirtyModels;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using ViewComponent.Input.SimpleNonState;

namespace ViewComponent.Input.ReturnsActionAndState
{
	internal class ProcessBumpSelectTerminalInputReturnIsUpdate
	{
		public ActionAndState Process(string input, ModalWindow modal, StornoFeature storno)
		{
			var output = new ActionAndState();

			new ProcessBumpTerminalSelectionInput().Process(input, out var confirmed, out var cancelled, storno);

			if (modal is ChoiceWindow choiceWindow)
			{
				// The window position is one-based, so index 0 is shown as position 1.
				choiceWindow.SelectedPosition = storno.SelectedBumpTerminalIndex + 1;
			}

			if (confirmed)
			{
				// The range check lets a confirm with no terminals, or a stale index, produce no
				// action. The index is still reset below.
				if (storno.BumpTerminals.Length != 0
					&& storno.BumpTerminals.Length > storno.SelectedBumpTerminalIndex)
				{
					var externalReceiver = storno.BumpTerminals[storno.SelectedBumpTerminalIndex].RegisteredExternalOperation;
					output.ControllerUserAction = $"МенюСбрУстТерм {externalReceiver}";
					output.ComponentState = States.SendUserActionToController;
				}
				storno.SelectedBumpTerminalIndex = 0;
			}
			else if (cancelled)
			{
				storno.SelectedBumpTerminalIndex = 0;
				output.ControllerUserAction = "Назад";
				output.ComponentState = States.SendUserActionToController;
			}
			else if (input == "Обновить")
			{
				storno.SelectedBumpTerminalIndex = 0;
				output.ControllerUserAction = "МенюСбрВыбрТерм";
				output.ComponentState = States.SendUserActionToController;
			}

			return output;
		}
	}
}
