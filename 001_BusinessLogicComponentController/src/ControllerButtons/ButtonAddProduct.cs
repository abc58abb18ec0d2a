/*
 * Handles the add-product command. The action text is split on spaces: token 1 is the product,
 * token 2 is a flag where "1" means true, and an optional token 3 forces a cooking time. If sales
 * are not allowed, it only shows the sales error. A New or Finished order is first switched to
 * sales to get the command to run, while an order already in Sales gets the product added with the
 * pending multiplier. Afterwards the modifier screen is marked open unless a selected combo still
 * lacks sauces, and an error clears the command and may delete an empty order.
 */
using System;
using System.Linq;

using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Добавить блюдо"
    /// </summary>
    public class ButtonAddProduct : ButtonBase
    {
        public ButtonAddProduct(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            string errorMessage = string.Empty;

            if (this.Controller.IsSalesAllowed())
            {
                // The Sales branch reads tokens 1 and 2 without a length check, so the action text
                // needs at least three tokens there; token 3 is optional.
                string[] splittedCommand = this.Controller.ControllerUserAction.Split(' ').ToArray();

                if (this.Controller.OrderNew.State == OrderState.New || this.Controller.OrderNew.State == OrderState.Finished)
                {
                    // In New or Finished state no product is added on this press; only the switch
                    // to sales is requested and GoSubTotalIfNoErrors is cleared.
                    this.Controller.Function = this.Controller.SetSalesStateNewAndGetFunc(false, false, true, false);
                    this.Controller.GoSubTotalIfNoErrors = string.Empty;
                }
                else if (this.Controller.OrderNew.State == OrderState.Sales)
                {
                    // withoutSauce is true whenever a multiplier is pending. With Multiplier 3,
                    // withoutSauce is true and mult is 3; with Multiplier -1, withoutSauce is
                    // false and mult is 1.
                    bool withoutSauce = this.Controller.Multiplier != -1;

                    // SingleTouch is raised only for this AddProduct call and is lowered right
                    // after it. That needs the setting to be on, no pending multiplier, and the
                    // product token equal to the configured WithoutSauceNumber.
                    this.Controller.OrderNew.InternalOrder.SingleTouch = this.Controller.Settings.Modifiers.SingleTouchForNoSauceButtonEnabled && !withoutSauce && splittedCommand[1] == this.Controller.Settings.Modifiers.WithoutSauceNumber;
                    int mult = this.Controller.Multiplier > -1 ? this.Controller.Multiplier : 1;
                    string cookingTimeForceChanged = splittedCommand.Length >= 4 ? splittedCommand[3] : string.Empty;
                    // AddProduct writes the error text into the local errorMessage and the
                    // resulting command straight into Controller.Function.
                    this.Controller.OrderNew.AddProduct(splittedCommand[1], withoutSauce, mult, splittedCommand[2] == "1", cookingTimeForceChanged, out errorMessage, out this.Controller.Function);
                    this.Controller.OrderNew.InternalOrder.SingleTouch = false;
                    // Resetting to -1 makes a multiplier apply to a single add only.
                    this.Controller.Multiplier = -1;
                }
                else
                    this.Controller.Log.Info("Заказ не в состоянии продажи: {@OrderState}", this.Controller.OrderNew.State);

                this.Controller.AdditionalScreen = string.Empty;

                // ComboSelected of -1 means no combo is selected, so the modifier screen is always
                // marked open.
                if (this.Controller.OrderNew.ComboSelected != -1)
                {
                    if (AreAllComboItemSaucesFilled())
                    {
                        this.Controller.OrderNew.IsModificatorScreenClosed = false;
                    }
                }
                else
                {
                    this.Controller.OrderNew.IsModificatorScreenClosed = false;
                }

                // On error the command is dropped so nothing reaches the model. The order is
                // deleted if empty, except in storno or write-off mode.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    this.Controller.Function = string.Empty;

                    this.Controller.ShowError(errorMessage, true);
                    if (!this.Controller.OrderNew.IsStornoProducts
                        && !this.Controller.IsWriteOffMode)
                        this.Controller.DeleteOrderIfEmpty();
                }

                // Returning here keeps the sales-not-allowed error below from also showing.
                return;
            }

            this.Controller.ShowError(this.Controller.GetSalesErrorMessage(), true);
        }

        /// <summary>
        /// Проверяем что во всех блюдах комбо выбранны соусы
        /// </summary>
        /// <returns> Если true, то откроем окно с модификаторами</returns>
        private bool AreAllComboItemSaucesFilled()
        {
            // Returns false if the combo is missing, has no item list, or still has an unfilled
            // slot (-1). Otherwise only found items with MaxSauces above zero are checked. Items
            // with Max 2/Current 2 and Max 0 give true; Max 2/Current 1 gives false.
            InternalComboItem combo = this.Controller.OrderNew.FindCombo(this.Controller.OrderNew.ComboSelected);
            var indices = combo?.ComboItems;

            if (indices == null)
            {
                return false;
            }

            // Проверяем, что все позиции комбо заполнены
            if (indices.Any(index => index == -1))
            {
                return false;
            }

            // Получаем позиции комбо, на которых разрешено выбрать соус, и проверяем что выбраны все соусы
            return indices.Select(index => this.Controller.OrderNew.FindItem(index))
                          .Where(item => item != null && item.MaxSauces > 0)
                          .All(item => item.CurrentSauces == item.MaxSauces);
        }
    }
}
