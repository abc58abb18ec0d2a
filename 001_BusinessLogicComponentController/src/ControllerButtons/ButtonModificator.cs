/*
 * Applies a modifier change to an order item while the order is in sales state. The item number,
 * the sign and the modifier name are read from the space-separated user action; outside sales
 * state it only logs the state.
 */
using System.Linq;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Нажатие кнопки добавления модификатора
    /// </summary>
    public class ButtonModificator : ButtonBase
    {
        #region Public and internal fields, properties, constructor
        #endregion

        #region Private and internal fields, properties, constructor
        public ButtonModificator(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion

        #region Public and internal methods

        public override void Action()
        {
            // Word 1 is the item number, word 2 is + or -, and the words from 3 on are rejoined
            // with spaces to form the modifier name, whose first character Substring(1) drops.
            var actions = Controller.ControllerUserAction.Split(' ');
            #region [ + | - ] Modificator required

            if (Controller.OrderNew.State == Entities.Enums.OrderState.Sales)
            {
                // A multiplier of -1 means none was typed, so the quantity defaults to 1; a grill
                // multiplier below 1 also falls back to 1.
                var multiplier = Controller.Multiplier > -1 ? Controller.Multiplier : 1;
                int grillMultiplier = Controller.GrillMultiplier > 0 ? Controller.GrillMultiplier : 1;

                switch (actions[2])
                {
                    case "+":
                            break;

                    case "-":
                            // Example: a typed multiplier of 3 with "-" passes -3 to
                            // ChangeModificators.
                            multiplier = multiplier * (-1);
                            break;
                }

                Controller.OrderNew.ChangeModificators(int.Parse(actions[1]), grillMultiplier, multiplier, string.Join(" ", actions.Skip(3)).Substring(1), out Controller.Function);
                // Reset to -1 so the typed quantity applies to this press only.
                Controller.Multiplier = -1;
            }
            else
            {
                Controller.Log.Info("Заказ не в состоянии продажи: {@OrderState}", Controller.OrderNew.State);
            }

            #endregion
        }
        #endregion

        #region Private methods
        #endregion
    }
}
