/*
 * Cancels one item of the order being sold and logs when the deletion also cancels a promotion.
 * When the order is not in Sales, it refuses with an error.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Аннулирование одной позиции в заказе
    public class ButtonDeleteProduct : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonDeleteProduct(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            if (Controller.OrderNew.State == OrderState.Sales)
            {
                // DeleteProduct writes its command into Function. A true return is only logged, as
                // a notice that a promotion will be cancelled.
                if (Controller.OrderNew.DeleteProduct(out Controller.Function))
                {
                    Controller.Log.Info("Акция будет отменена.");
                }
            }
            else
            {
                Controller.Log.Info("Заказ не в состоянии продажи: {0}", Controller.OrderNew.State);
                Controller.ShowError(InternalMessage.NoCurrentOrderForButton, true);
            }
            // Reset to -1 on both paths so a multiplier entered before the press is not carried
            // into the next button.
            Controller.Multiplier = -1;
        }
        //---------------------------------------------------------------------------
    }
}
