/*
 * Reads one write-off chooser input. "ОК" and "Отмена" set the flags. "0" sets isWriteOff to true,
 * "1" sets it to false, and any other input leaves it null.
 */
using Entities.DirtyModels;
using NLog;

namespace ViewComponent.Input.SimpleNonState
{
	internal class ProcessStornoWriteOffInput
	{
		public void Process(string input, out bool confirmed, out bool cancelled, out bool? isWriteOff)
		{
			isWriteOff = null;

			confirmed = false;
			cancelled = false;

			if (input == "ОК")
				confirmed = true;
			else if (input == "Отмена")
				cancelled = true;

			if (int.TryParse(input, out var userInputIndex)
				&& userInputIndex == 0)
			{
				isWriteOff = true;
			}
			else if (int.TryParse(input, out var userInputIndex2)
				&& userInputIndex2 == 1)
			{
				isWriteOff = false;
			}
		}
	}
}
