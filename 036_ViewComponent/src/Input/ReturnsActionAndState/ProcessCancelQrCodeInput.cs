/*
 * Chooses the controller action after a QR promo is cancelled, based on how many promos
 * CountPromos reports for the settings. More than one promo reopens the screen named by
 * userAction. Exactly one sends "ClearPromo 0". Zero or a negative count sends "ClearPromo -2".
 * Every branch sets SendUserActionToController.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using System.Collections.Generic;
using ViewComponent.Helpers;

namespace ViewComponent.Input.ReturnsActionAndState
{
	internal class ProcessCancelQrCodeInput
	{
		public ActionAndState Process(
			List<QrInfo> promos,
			Settings settings,
			string userAction)
		{
			var output = new ActionAndState();
			var promosSize = new CountPromos().GetInt(promos, settings);

			if (promosSize > 1)
			{
				output.ControllerUserAction = $"Screen screenName:{userAction} 1 1 0";
				output.ComponentState = States.SendUserActionToController;
			}
			else if (promosSize == 1)
			{
				output.ControllerUserAction = "ClearPromo 0";
				output.ComponentState = States.SendUserActionToController;
			}
			else
			{
				output.ControllerUserAction = "ClearPromo -2";
				output.ComponentState = States.SendUserActionToController;
			}
			return output;
		}
	}
}
