/*
 * Reads one print-cheque chooser input. The Печать and Отмена ids set the flags, and any integer
 * below the order count becomes the selected order index.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Input.SimpleNonState
{
	internal class ProcessPrintChequeSelectionInput
	{
		public void Process(string input, out bool confirmed, out bool cancelled, PrintChequeFeature PrintCheque)
		{
			confirmed = false;
			cancelled = false;

			if (input == Id.Печать.ToString())
				confirmed = true;
			else if (input == Id.Отмена.ToString())
				cancelled = true;

			if (int.TryParse(input, out var userInputIndex)
				&& userInputIndex < PrintCheque.Orders.Length)
			{
				PrintCheque.SelectedOrderIndex = userInputIndex;
			}
		}
	}
}
