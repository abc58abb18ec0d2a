/*
 * Opens the keyboard screen for sending an electronic receipt by phone number or email. This works
 * only while an order is being sold.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки переключения на экран выдачи электронного чека
    /// по номер телефона и Email.
    /// </summary>
    public class ButtonElectronicCheck : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonElectronicCheck(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            if (Controller.OrderNew.State == Entities.Enums.OrderState.Sales)
            {
                // Past orders are set to an empty array, not null, before the screen opens.
                Controller.PastOrders = Array.Empty<Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory.PastOrderDto>();
                Controller.ChangeScreen(Id.ЭлектрЧек.ToString(), Entities.Enums.WindowState.Keyboard);
            }
            else
            {
                // Outside Sales the screen stays as it is and an error says an open order is
                // required.
                Controller.ShowError(InternalMessage.OpenOrderRequired, true);
            }
        }
        //---------------------------------------------------------------------------
    }
}
