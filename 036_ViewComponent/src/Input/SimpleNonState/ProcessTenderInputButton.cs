/*
 * Handles one payment-screen button. Digit, double-zero and clear buttons only edit the typed
 * tender amount and return at once, leaving the component state alone. Banknote, pay-typed-amount
 * and exact-amount buttons call processPayment. Card, SBP and cash buttons set a fiscal receipt
 * command. Any other input is forwarded verbatim. Every non-editing input then switches to
 * SendUserActionToController and clears immediate.
 */
using NLog;
using System;

namespace ViewComponent.Input.SimpleNonState
{
	internal class ProcessTenderInputButton
	{
		public void Do(ref bool immediate, string input, ref int tenderValue, ref int tenderMultiplier, Action<int> processPayment, int orderTotal, int paid, ref string controllerUserAction, Action<States> setCompState, Action showSpinner)
		{
			if (input == "ОплНоль")
			{
				AddDigit(0, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ОплОдин")
			{
				AddDigit(1, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ОплДва")
			{
				AddDigit(2, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ОплТри")
			{
				AddDigit(3, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ОплЧетыре")
			{
				AddDigit(4, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ОплПять")
			{
				AddDigit(5, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ОплШесть")
			{
				AddDigit(6, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ОплСемь")
			{
				AddDigit(7, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ОплВосемь")
			{
				AddDigit(8, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ОплДевять")
			{
				AddDigit(9, ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "ДблНоль")
			{
				ProcessTenderDoubleZeroMultiplier(ref tenderValue, ref tenderMultiplier);
				return;
			}
			else if (input == "Очист")
			{
				ClearTenderValue(ref tenderValue, ref tenderMultiplier);
				return;
			}

			else if (input == "Руб5000")
				processPayment.Invoke(500000);
			else if (input == "Руб2000")
				processPayment.Invoke(200000);
			else if (input == "Руб1000")
				processPayment.Invoke(100000);
			else if (input == "Руб500")
				processPayment.Invoke(50000);
			else if (input == "Руб200")
				processPayment.Invoke(20000);
			else if (input == "Руб100")
				processPayment.Invoke(10000);
			else if (input == "Руб50")
				processPayment.Invoke(5000);
			else if (input == "Руб10")
				processPayment.Invoke(1000);
			else if (input == "Оплата")
				processPayment.Invoke(tenderValue);
			else if (input == "БезСдачи")
				processPayment.Invoke(orderTotal - paid);


			else if (input == "ОплКартой")
				controllerUserAction = "PrintFiscalReceipt Card";
			else if (input == "СБП")
				controllerUserAction = "PrintFiscalReceipt Sbp";
			else if (input == "Наличные")
				controllerUserAction = "PrintFiscalReceipt Cash";

			else
				controllerUserAction = input;

			// "СписокЗак" is forwarded by the final else and also shows a spinner.
			if (input == "СписокЗак")
			{
				showSpinner();
			}

			setCompState(States.SendUserActionToController);
			immediate = false;
		}

		/// <summary>
		/// Shifts the value one place left and adds the digit scaled by the multiplier. Typing 1
		/// then 2 with multiplier 1 gives 12. Once the value reaches 10000000, further digits are
		/// ignored.
		/// </summary>
		private void AddDigit(int digit,
			ref int tenderValue,
			ref int tenderMultiplier)
		{
			if (tenderValue < 10000000)
				tenderValue = 10 * tenderValue + digit * tenderMultiplier;
		}

		/// <summary>
		/// Appends two zeros once and locks the multiplier at 100, so later presses do nothing
		/// until the value is cleared. For example, 12 becomes 1200.
		/// </summary>
		private void ProcessTenderDoubleZeroMultiplier(ref int tenderValue,
			ref int tenderMultiplier)
		{
			if (tenderMultiplier == 1)
			{
				if (tenderValue < 10000000)
					tenderValue = 10 * tenderValue;
				if (tenderValue < 10000000)
					tenderValue = 10 * tenderValue;

				// When the cap stops a shift, this rounds down instead, so 12345678 becomes
				// 12345600.
				tenderValue = (tenderValue / 100) * 100;
				tenderMultiplier = 100;
			}
		}

		/// <summary>
		/// Resets the entry to an empty amount with single-digit scaling.
		/// </summary>
		public void ClearTenderValue(ref int tenderValue, ref int tenderMultiplier)
		{
			tenderValue = 0;
			tenderMultiplier = 1;
		}
	}
}
