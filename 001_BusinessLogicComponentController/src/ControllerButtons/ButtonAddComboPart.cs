/*
 * Adds a combo component to the current order from a space-separated user action holding the
 * component code, the combo size and an optional product size. A new or finished order is only
 * moved into sales state. In sales state the component must exist in the internal order before the
 * order is asked to add the requested amount. Other states are only logged. The count the order
 * returns, compared with the requested amount, selects a not-for-sale error, a partial-amount
 * message, or nothing.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonAddComboPart : ButtonBase
    {
        public ButtonAddComboPart(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Branches on the returned count. A count equal to the request, e.g. 2 of 2, shows
        /// ProductNotForSale. A count strictly between zero and the request, e.g. 1 of 3, shows the
        /// partial message formatted with 3 and 3 - 1 = 2. Zero shows nothing.
        /// </summary>
        private void ProcessAddComboPart(string code, bool isMultiplier, int comboPartAmount, string comboSize, string codeSize)
        {
            // запрос к серверу на добавление компонент комбо
            int amountAdded =
                this.Controller.OrderNew.AddComboPart(code, isMultiplier, comboPartAmount, comboSize, codeSize, out this.Controller.Function);

            if (comboPartAmount == amountAdded)
            {
                this.Controller.ShowError(InternalMessage.ProductNotForSale, true);
                // The empty order is kept while storno products or write-off mode is active.
                if (!this.Controller.OrderNew.IsStornoProducts && !Controller.IsWriteOffMode)
                {
                    this.Controller.DeleteOrderIfEmpty();
                }
            }
            else if (0 < amountAdded && amountAdded < comboPartAmount)
            {
                string message = string.Format(InternalMessage.InvalidComboPartAmount, comboPartAmount, comboPartAmount - amountAdded);
                Controller.ShowError(message, true);
            }
        }

        public override void Action()
        {
            if (Controller.IsSalesAllowed())
            {
                string[] userActionArr = Controller.ControllerUserAction.Split(' ');

                if ((Controller.OrderNew.State == OrderState.New) || (Controller.OrderNew.State == OrderState.Finished))
                {
                    Controller.Function = Controller.SetSalesStateNewAndGetFunc(false, false, true, false);
                    Controller.GoSubTotalIfNoErrors = string.Empty;
                }
                else if (Controller.OrderNew.State == OrderState.Sales)
                {
                    // A multiplier of -1 means none was entered, so one part is requested.
                    int comboPartAmount = Controller.Multiplier > -1 ? Controller.Multiplier : 1;

                    // The third token is required; an action with fewer than three tokens throws
                    // here.
                    string comboSize = userActionArr[2];
                    string codeSize = string.Empty;
                    if (userActionArr.Length > 3)
                    {
                        codeSize = userActionArr[3];
                    }

                    // An empty product size is passed on as null, both to the existence check and
                    // to the add.
                    if (string.IsNullOrEmpty(codeSize))
                    {
                        codeSize = null;
                    }

                    // The order is checked for the component code before any add request is made.
                    if (Controller.OrderNew.InternalOrder.IsProductExist(userActionArr[1], codeSize))
                    {
                        bool isMultiplier = Controller.Multiplier != -1;

                        this.ProcessAddComboPart(userActionArr[1], isMultiplier, comboPartAmount, comboSize, codeSize);
                    }
                    else
                    {
                        Controller.ShowError(InternalMessage.ProductNotFound, true);
                    }

                    // The multiplier is reset whether or not the product was found.
                    Controller.Multiplier = -1;
                }
                else
                {
                    Controller.Log.Info("Заказ не в состоянии продажи: {@OrderState}", this.Controller.OrderNew.State);
                }

                Controller.AdditionalScreen = string.Empty;
            }
            else
            {
                Controller.ShowError(Controller.GetSalesErrorMessage(), true);
            }
        }
    }
}
