/*
 * Handles the total buttons. In refund-by-product mode it sets the order to take-out or eat-in and
 * moves to payment selection; otherwise it hands the action to the normal subtotal preparation.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonTotal : ButtonBase
  {
    public ButtonTotal(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      if (Controller.IsRefundByProductMode)
      {
        // Only the ИтогНаВын action means take-out; any other total action yields TakeIn.
        if (Controller.ControllerUserAction == Id.ИтогНаВын.ToString())
        {
          Controller.OrderNew.OrderType = OrderTypes.TakeOut;
        }
        else
        {
          Controller.OrderNew.OrderType = OrderTypes.TakeIn;
        }
        Controller.ChangeScreen(Controller.Screen, WindowState.StornoProductSelectPayment);
      }
      else
      {
        Controller.SetPrepareSubTotalState(Controller.ControllerUserAction);
      }
    }
  }
}
