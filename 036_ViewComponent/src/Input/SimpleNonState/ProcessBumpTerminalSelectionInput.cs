/*
 * Reads one bump-terminal chooser input. "ОК" and "Отмена" set the flags. Any integer below the
 * terminal count becomes the selected index, leaving both flags false.
 */
using Entities.DirtyModels;
using NLog;

namespace ViewComponent.Input.SimpleNonState
{
	internal class ProcessBumpTerminalSelectionInput
	{
		public void Process(string input, out bool confirmed, out bool cancelled, StornoFeature storno)
		{
			confirmed = false;
			cancelled = false;

			if (input == "ОК")
				confirmed = true;
			else if (input == "Отмена")
				cancelled = true;


			if (int.TryParse(input, out var userInputIndex)
				&& userInputIndex < storno.BumpTerminals.Length)
			{
				storno.SelectedBumpTerminalIndex = userInputIndex;
			}
		}
	}
}
