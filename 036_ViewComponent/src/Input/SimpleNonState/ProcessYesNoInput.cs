/*
 * Treats "Да" or "ОК" as confirm and "Нет" or "Отмена" as cancel. Anything else leaves both false.
 */
namespace ViewComponent.Input.SimpleNonState
{
	internal class ProcessYesNoInput
	{
		public void Process(string input, out bool confirmed, out bool cancelled)
		{
			confirmed = false;
			cancelled = false;

			if (input == "Да" || input == "ОК")
			{
				confirmed = true;
			}

			else if (input == "Нет" || input == "Отмена")
				cancelled = true;
		}
	}
}
