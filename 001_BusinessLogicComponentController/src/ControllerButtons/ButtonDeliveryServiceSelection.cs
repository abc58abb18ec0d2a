/*
 * Records the delivery service chosen for the active order, looks up its operator settings in the
 * configuration, and moves on to the screen for choosing the delivery order type.
 */
using System;
using System.Linq;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Нажатие кнопки сервиса доставки
    public class ButtonDeliveryServiceSelection : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonDeliveryServiceSelection(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // A service can only be chosen while an order is active. New and Finished count as no
            // active order.
            if (Controller.OrderNew.State == OrderState.New || Controller.OrderNew.State == OrderState.Finished)
            {
                Controller.ShowError(InternalMessage.NoActiveOrder, true);
                return;
            }

            // The whole user action is the operator name and must equal an Operators entry's Name
            // exactly. The first match is taken.
            var deliveryOperator = Controller.Settings.DeliveryOperatorsOptions.Operators.FirstOrDefault(op => op.Name == Controller.ControllerUserAction);
            if (deliveryOperator == null)
            {
                // When no operator matches, nothing on the order is changed.
                Controller.ShowError("Не найдены параметры выбранного оператора доставки в файле конфигурации. Обратитесь в сервисную службу.", true);
                return;
            }

            // The delivery info gets the state, the chosen service name and the operator before
            // the screen changes.
            Controller.OrderNew.DeliveryInfo.State = DeliveryOrderStates.ServiceSelected;
            Controller.OrderNew.DeliveryInfo.SelectedServiceName = Controller.ControllerUserAction;
            Controller.OrderNew.DeliveryInfo.DeliveryOperator = deliveryOperator;
            Controller.ChangeScreen("ДостВыборТипаЗаказаДоставки", WindowState.Function);
            Controller.ComponentState = ControllerStates.UpdateView;
        }
        //---------------------------------------------------------------------------
    }
}
