/*
 * Passes the numbered selection from the action to OrderNew.IsSelected, which may output a model
 * command into Function. An empty command opens the sauce or modifier choice for the selection,
 * and a non-empty one is run by the model. Every path ends with a view update unless a command is
 * returned.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonSelected : ButtonBase
    {
        public ButtonSelected(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Set first as the default, so an index that IsSelected rejects still refreshes the
            // view.
            this.Controller.ComponentState = ControllerStates.UpdateView;
            // int.Parse throws on a missing or non-numeric index, as in 'Selected x'.
            if (this.Controller.OrderNew.IsSelected(
                int.Parse(this.Controller.ControllerUserAction.Split(' ')[1]),
                out this.Controller.Function))
            {
                if (string.IsNullOrEmpty(this.Controller.Function))
                {
                    // The modifier screen is marked open before its data is loaded.
                    this.Controller.OrderNew.IsModificatorScreenClosed = false;
                    this.Controller.OrderNew.GetSauceOrModificators(
                        out this.Controller.AdditionalScreen,
                        out this.Controller.ChooseNames,
                        out this.Controller.ModificatorsDto,
                        out this.Controller.PromoDto,
                        true,
                        false,
                        null);
                }
                else
                {
                    // A command from IsSelected replaces the view update with a model call.
                    this.Controller.ComponentState = ControllerStates.CallModel;
                }
            }
        }
    }
}
