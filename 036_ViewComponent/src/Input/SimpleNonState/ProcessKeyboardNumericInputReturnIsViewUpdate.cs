/*
 * Adds one keyed character to keyboardText and reports whether the view should refresh. The
 * character is always input[3], so input needs at least four characters. In phone mode, the text
 * gets a "+7" prefix when shorter than two characters. Digits are then appended until it reaches
 * 12 characters, so '9' typed on empty text gives "+79". A non-digit only turns off the refresh.
 */
using Entities.DirtyModels;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;

namespace ViewComponent.Input.SimpleNonState
{
	internal class ProcessKeyboardNumericInputReturnIsViewUpdate
	{
		public bool GetBool(int keyBlockSelectedButton, ref string keyboardText, DeliveryInfo deliveryInfo, string input, bool isViewUpdate, bool isStopList, bool isQRCode, bool isDeliveryOrderNumber)
		{
			if (keyBlockSelectedButton == 0
				&& !isStopList
				&& !isQRCode
				&& !isDeliveryOrderNumber)
			{
				if (Char.IsNumber(input[3]))
				{
					if (keyboardText.Length < 2)
						keyboardText = "+7";

					if (keyboardText.Length < 12)
						keyboardText += input[3].ToString();
				}
				else
				{
					isViewUpdate = false;
				}
			}
			else if (isDeliveryOrderNumber)
			{
				// Order-number entry builds the text through DeliveryInfo instead of appending.
				keyboardText =
					deliveryInfo.GetOrderNumberWithPlaceholders(keyboardText, input[3]);
			}
			else
			{
				keyboardText += input[3].ToString();
			}

			return isViewUpdate;
		}
	}
}
