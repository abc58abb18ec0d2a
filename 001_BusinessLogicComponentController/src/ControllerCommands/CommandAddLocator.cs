/*
 * Handles the model's reply to an add-locator command, and closes the previous screen before
 * looking at the result. On success it clears the pending function and asks for a view refresh. On
 * failure it turns the reply's error text into a user message and, for some errors, fires the
 * Id.Локатор action again so another number can be entered. It then shows the error and deletes
 * the order if it is still empty.
 */
using Entities.Enums;

using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAddLocator : CommandBase
	{
		public CommandAddLocator(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			this.Controller.ShowPreviousScreen(false);
			switch (commandResult.CommandResultType)
			{
				case CommandResultTypes.Ok:
					this.Controller.Function = string.Empty;
					this.Controller.ComponentState = ControllerStates.UpdateView;
					break;

				default:
					bool repeatLocator;
					this.Controller.ErrorMsg = this.CreateErrorMessage(commandResult, out repeatLocator);
					if (repeatLocator)
					{
						this.Controller.ControllerUserAction = Id.Локатор.ToString();
						this.Controller.ProcessPosUserAction();
					}

					this.Controller.ShowError(this.Controller.ErrorMsg);
					this.Controller.DeleteOrderIfEmpty();
					break;
			}
		}

		/// <summary>
		/// Compares the error text exactly. Any text not listed, including null, falls to the
		/// table-not-found reason and sets repeatLocator. The reason fills the FailedToAddLocator
		/// format after the controller's LocatorNum.
		/// </summary>
		private string CreateErrorMessage(CommandResult commandResult, out bool repeatLocator)
		{
			repeatLocator = false;
			string errorMessageReason;

			if (commandResult.ErrorMessage == "Could not find order")
			{
				errorMessageReason = InternalMessage.OpenOrderNotFound;
			}
			else if (commandResult.ErrorMessage == InternalMessage.CashierNotRegistered)
			{
				errorMessageReason = InternalMessage.CashierNotRegistered;
			}
			else if (commandResult.ErrorMessage == "Tables was bind to this order previously")
			{
				errorMessageReason = InternalMessage.TableAlreadyOccupied;
				repeatLocator = true;
			}
			else if (commandResult.ErrorMessage == "Could not find locators")
			{
				errorMessageReason = InternalMessage.RestaurantDoesNotWorkWithTables;
			}
			else
			{
				errorMessageReason = InternalMessage.TableNumberNotFound;
				repeatLocator = true;
			}

			return string.Format(InternalMessage.FailedToAddLocator, this.Controller.LocatorNum, errorMessageReason);
		}
	}
}
