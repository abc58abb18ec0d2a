/*
 * Turns input in the item chooser into a combo-building action. A confirmed choice adds the item
 * by its selection index and a cancel skips the item. Both clear the caller's chooser by ref
 * before calling internalViewUpdate.
 */
using System;
using ViewComponent.View;

namespace ViewComponent.Input.ReturnsActionAndState
{
	internal class ProcessChooseItemInput
	{
		public ActionAndState Process(string modalUserAction, ref ChooseItem chooseItem, Action internalViewUpdate)
		{
			var output = new ActionAndState();
			chooseItem.ProcessInput(modalUserAction, out var itemChosen, out var itemCancelled);
			// Confirming with a negative selection does nothing.
			if (itemChosen && chooseItem.selection >= 0)
			{
				output.ControllerUserAction = $"AddItemToCreatedCombo {chooseItem.selection}";
				output.ComponentState = States.SendUserActionToController;
				chooseItem = null;
				internalViewUpdate();
			}
			else if (itemCancelled)
			{
				output.ControllerUserAction = "SkipItemToCreatedCombo";
				output.ComponentState = States.SendUserActionToController;
				chooseItem = null;
				internalViewUpdate();
			}
			return output;
		}
	}
}
