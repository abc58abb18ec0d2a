using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Handled when waiter press on 'Cancel' button or close the popup window near the button.
    /// </summary>
    public class ButtonNonFiscalModeCancel : ButtonBase
    {
        #region .ctors
        /// <summary>
        /// <see cref="BusinessLogicControllerComponent"/> should endorse button click event.
        /// </summary>
        /// <param name="controller">
        /// Where will be stored command to process sales order.
        /// </param>
        public ButtonNonFiscalModeCancel(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion
        public override void Action()
        {
            // Only the cancel and exit actions close the chooser; other actions are ignored.
            if (Controller.ControllerUserAction == "НефискальныйРежимОтмена" 
                || Controller.ControllerUserAction == "НефискальныйРежимВыход")
            {
                Controller.ChangeScreen(Controller.Screen, WindowState.NonFiscalPaymentModeCancellation, true);
            }
        }
    }
}
