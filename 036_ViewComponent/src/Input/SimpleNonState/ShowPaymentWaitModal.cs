/*
 * For a non-negative sum in hundredths, stores the formatted sum and the message and returns a
 * newline-ended "PaymentWait" command. A negative sum returns empty and leaves both refs
 * untouched.
 */
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace ViewComponent.Input.SimpleNonState
{
	internal class ShowPaymentWaitModal
	{
		public string Process(int paymentSum, string message, ref string waitingMsg, ref string paymentSumText)
		{
			var controllerUserAction = string.Empty;
			if (paymentSum >= 0)
			{
				paymentSumText = (paymentSum / 100.0M).ToPriceText();
				controllerUserAction = $"PaymentWait {paymentSumText} {message}" + "\n";
				waitingMsg = message;
			}

			return controllerUserAction;
		}
	}
}
