/*
 * Reads one chooser input for the write-off payment type. "ОК" and "Отмена" set the flags. A valid
 * integer index picks a type from writeOffPaymentTypes. Otherwise the result stays empty.
 */
using System.Collections.Generic;

namespace ViewComponent.Input.SimpleNonState
{
	internal class ProcessWriteOffSelectPaymentTypeInput
	{
		public void Process(List<string> writeOffPaymentTypes, string input, out bool confirmed, out bool cancelled, out string selectedPaymentType)
		{
			selectedPaymentType = string.Empty;
			confirmed = false;
			cancelled = false;

			if (input == "ОК")
				confirmed = true;
			else if (input == "Отмена")
				cancelled = true;


			if (int.TryParse(input, out var userInputIndex) && userInputIndex >= 0 && userInputIndex < writeOffPaymentTypes.Count)
			{
				// Only an integer within the list's range selects a payment type.
				selectedPaymentType = writeOffPaymentTypes[userInputIndex];
			}
		}
	}
}
