/*
 * Deletes all items of the selected order without deleting the order itself. It then always
 * switches to CallModel with whatever command DeleteAllItems left in Function.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Удаление всех позиций выбранного заказа
    /// </summary>
    public class ButtonDeleteTransfer : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonDeleteTransfer(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.OrderNew.DeleteAllItems(out Controller.Function);
            Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
