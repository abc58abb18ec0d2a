/*
 * Checks whether the controller's window is in the manager-approve or cashier-number state. It can
 * also run a new ButtonWindowStateCheck action against the same controller. These are separate
 * calls, so the caller decides whether to check before running the action.
 */
using System;

using BusinessLogicComponent.Controller.ControllerButtons;

using Entities.Enums;

using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerWindows.UserActions
{
	public class PosUserComplexActions
	{
		private BusinessLogicControllerComponent Controller { get; }

		public PosUserComplexActions(BusinessLogicControllerComponent controller)
		{
			this.Controller = controller;
		}

		public bool IsWindowStateCheck()
		{
			return this.Controller.WindowState == WindowState.ManagerApprove || this.Controller.WindowState == WindowState.GetCashierNumber;
		}

		public void ProcessWindowStateCommand()
		{
			var action = new ButtonWindowStateCheck(this.Controller);
			action.Action();
		}
	}
}
