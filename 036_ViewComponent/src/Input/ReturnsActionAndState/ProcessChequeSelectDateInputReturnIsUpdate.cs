/*
 * Handles a selection in the cheque date chooser. It starts from the caller's needViewAction and
 * acts only when the modal is a ChoiceWindow. There, input that DateTime.TryParse accepts becomes
 * the new search date and requests "UpdateScreen". Any other input is passed on as a cheque to
 * print.
 */
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;

namespace ViewComponent.Input.ReturnsActionAndState
{
	internal class ProcessChequeSelectDateInputReturnIsUpdate
	{
		public ActionAndState Process(bool needViewAction, ModalWindow modal, string modalUserAction, ILogger log, ref PrintOrderSearchParams printOrderSearchParams)
		{
			var output = new ActionAndState();
			output.IsViewUpdate = needViewAction;

			if (modal is ChoiceWindow)
			{
				// Inside the chooser the view is not refreshed here. The controller action drives
				// the update instead.
				output.IsViewUpdate = false;
				// Parsing follows the current culture. Input that cannot be read as a date, such
				// as a non-date item label, falls to the print branch.
				if (DateTime.TryParse(modalUserAction, out var parsedInputDate))
				{
					printOrderSearchParams.SelectedDate = parsedInputDate;
					log.Trace($"Input: {modalUserAction}, ParsedDate: {parsedInputDate}, NewSelectedDate: {printOrderSearchParams.SelectedDate}");

					output.ControllerUserAction = "UpdateScreen";
					output.ComponentState = States.SendUserActionToController;
				}
				else
				{
					log.Trace($"NoDateInput: {modalUserAction}, SelectedDate: {printOrderSearchParams.SelectedDate}");

					output.ControllerUserAction = $"PrintCheque {modalUserAction}";
					output.ComponentState = States.SendUserActionToController;
				}
			}
			return output;
		}
	}
}
