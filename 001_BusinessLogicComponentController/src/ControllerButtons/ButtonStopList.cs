/*
 * Clears any earlier stop list selection and then checks for restricted products. If
 * CheckRestrictedProductsInStopList returns false, the command it outputs is run by the model and
 * the screen stays closed. Otherwise the stop list management function screen opens.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonStopList : ButtonBase
    {
        public ButtonStopList(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.StopListService.ClearSelectedStopList();
            string restrictedProductsFilter;
            if (!this.Controller.StopListService.CheckRestrictedProductsInStopList(out restrictedProductsFilter))
            {
                this.Controller.Function = restrictedProductsFilter;
                this.Controller.ComponentState = ControllerStates.CallModel;
                return;
            }

            // The screen name is the same text as the Id.УпрСтопЛистПрод that ButtonScreen
            // compares against.
            this.Controller.ChangeScreen("УпрСтопЛистПрод", WindowState.Function);
            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
