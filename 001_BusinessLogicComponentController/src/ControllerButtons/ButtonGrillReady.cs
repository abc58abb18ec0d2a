/*
 * Confirms grill preparation by resetting the grill multiplier to -1 and returning to the previous
 * screen. No command is produced and the order is not touched.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Подтверждение подготовки к филированию
    /// </summary>
    public class ButtonGrillReady : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonGrillReady(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.GrillMultiplier = -1;
            Controller.ShowPreviousScreen(false);
        }
        //---------------------------------------------------------------------------
    }
}
