/*
 * Plain data holder for paid and change amounts plus incassation and receipt-error flags.
 */
namespace InterComponentContracts.Dto
{
	public class AddTenderCommandResult
	{
		public int Paid { get; set; }

		public int Change { get; set; }

		public bool NeedIncassation { get; set; }

		public bool NonFiscalReceiptPrintedError { get; set; }
	}
}
