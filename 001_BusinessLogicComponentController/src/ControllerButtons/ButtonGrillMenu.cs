/*
 * Opens the grill menu for a quantity taken from the entered multiplier, clamps it to the current
 * item amount, and saves the item's modifiers.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonGrillMenu : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonGrillMenu(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // With no multiplier entered (-1), the amount defaults to 1. An entered 0 is refused.
            int amount = Controller.Multiplier > -1 ? Controller.Multiplier : 1;
            if (amount == 0)
            {
                Controller.ShowError(InternalMessage.GrillNotPossible, true);
            }
            else
            {
                Controller.GrillMultiplier = amount;
                Controller.ChangeScreen(string.Empty, Entities.Enums.WindowState.GrillMenu);

                var itemQty = Controller.OrderNew.GetAmount();
                // For example, 5 entered for an item amount of 3 sets GrillMultiplier to 3 and
                // reports both numbers. The grill menu screen is already open at that point.
                if (amount > itemQty)
                {
                    Controller.GrillMultiplier = itemQty;
                    Controller.ShowError(string.Format(InternalMessage.GrillQuantityCannotBeEntered, amount, itemQty), true);
                }

                // The current item's modifiers are written into the controller's ModificatorsDto.
                Controller.OrderNew.SaveCurrentItemsModificators(out Controller.ModificatorsDto);
            }
            // Both paths reset the multiplier and refresh the view.
            Controller.Multiplier = -1;
            Controller.ComponentState = ControllerStates.UpdateView;
        }
        //---------------------------------------------------------------------------
    }
}
