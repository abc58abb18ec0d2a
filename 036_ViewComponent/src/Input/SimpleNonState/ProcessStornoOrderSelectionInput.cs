/*
 * Reads one storno order chooser input. "ОК" and "Отмена" set the flags. Any integer below the
 * order count becomes storno's selected order index.
 */
using Entities.DirtyModels;
using NLog;

namespace ViewComponent.Input.SimpleNonState
{
	internal class ProcessStornoOrderSelectionInput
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
				&& userInputIndex < storno.Orders.Length)
			{
				storno.SelectedOrderIndex = userInputIndex;
			}
		}
	}
}
