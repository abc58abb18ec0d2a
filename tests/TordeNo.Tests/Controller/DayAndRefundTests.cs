using System;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Entities.Enums;
using InterComponentContracts.Datas;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;
using Xunit;

namespace TordeNo.Tests.Controller
{
    /// <summary>
    /// The register's day opened by a manager from its own button, and the refund of a past order
    /// through its confirmation, and the refund by product after a sale: the presses go to the
    /// controller as the view sends them.
    /// </summary>
    public class DayAndRefundTests
    {
        private static ControllerHarness Start(int registerStatus)
        {
            var harness = new ControllerHarness();
            harness.Start(new GetInitialDataCommandResult { CashNumber = "1", CashierName = "Петров", IsCashierLogged = true, CashRegisterStatus = registerStatus, IsConfigWithCashRegister = true,
                ProductsAndCombosData = new ProductsWithCombosData { Products = Array.Empty<ProductDto>(), Combos = Array.Empty<ComboDto>() } });
            harness.Take<ViewData>();
            // Only status 0 returns early. Any other status expects the last order to be asked
            // for.
            if (registerStatus == 0)
                return harness; // sales are closed: no order is asked for
            Assert.Equal("GetLastOrder ", harness.Call());
            // No order is restored, so the refund starts with nothing open.
            harness.Answer(XmlSerializerHelper.Serialize(new CommandResult("GetLastOrder")));
            return harness;
        }

        private static ViewData ApproveManager(ControllerHarness harness)
        {
            harness.Press("ManagerApprove", "201", "2222");
            Assert.Equal("CheckManagerPermissions 201 2222", harness.Call());
            return harness.Answer(XmlSerializerHelper.Serialize(new CommandResult("CheckManagerPermissions") { CommandResultType = CommandResultTypes.Ok, Value = "True" }));
        }

        private static ViewData PressWithOrderNumber(ControllerHarness harness, string action, string orderNumber)
        {
            // The order number travels with the action in stornoOrderNum. The screen it draws is
            // returned.
            harness.Give(new ControllerUserActionData { controllerUserAction = action, actionGuid = Guid.NewGuid(), stornoOrderNum = orderNumber });
            return harness.Take<ViewData>();
        }

        [Fact]
        public void Opening_the_day_asks_for_the_manager_first_and_then_opens_it_under_his_credentials()
        {
            var harness = Start(0);
            Assert.Equal(WindowState.ManagerApprove, harness.Press("ОткрДняВФР").WindowState);
            Assert.Null(harness.Call());

            var view = ApproveManager(harness);
            Assert.Equal((WindowState.Confirm, InternalMessage.ConfirmOpenDay), (view.WindowState, view.ConfirmMsg));
            harness.Press("Да");
            Assert.Equal("OpenDayFr ", harness.Call());
        }

        [Fact]
        public void A_confirmed_refund_of_a_past_order_goes_through_the_write_off_choice_to_the_refund_command()
        {
            var harness = Start(1);
            harness.Press("ВозмЗак");
            Assert.Equal(WindowState.StornoSearchChoice, ApproveManager(harness).WindowState);
            harness.Press("StornoEnterOrderNum");
            PressWithOrderNumber(harness, "StornoOrderNumber", "5");
            Assert.StartsWith("StornoFindOrdersByOrderNum 5 ", harness.Call());
            // The refund command carries this close time formatted dd/MM/yyyy HH:mm:ss, as it is
            // sent below.
            var found = new[] { new PastOrderDto { Number = 5, CloseTime = new DateTime(2026, 12, 13, 20, 14, 47), ResultSum = 150 } };
            Assert.Equal(WindowState.StornoOrderSelection, harness.Answer(ControllerHarness.Result("StornoFindOrdersByOrderNum", found)).WindowState);

            // The confirmation names the order; "Нет" (the view sends "Назад") goes back to the list and sends nothing.
            var view = PressWithOrderNumber(harness, "StornoOrderSelected", "5");
            Assert.Equal((WindowState.StornoConfirm, "Вернуть заказ 5?"), (view.WindowState, view.ConfirmMsg));
            Assert.Equal(WindowState.StornoOrderSelection, harness.Press("Назад").WindowState);
            Assert.Null(harness.Call());

            PressWithOrderNumber(harness, "StornoOrderSelected", "5");
            Assert.Equal(WindowState.StornoWriteoffModeSelection, harness.Press("Да").WindowState);
            Assert.Null(harness.Call());
            // "Отмена" of the write-off choice goes back to the list, not to the confirmation.
            Assert.Equal(WindowState.StornoOrderSelection, harness.Press("Назад").WindowState);

            PressWithOrderNumber(harness, "StornoOrderSelected", "5");
            harness.Press("Да");
            // The payment wait action carries the sum, the message and the command. The controller
            // then sends that command unchanged.
            PressWithOrderNumber(harness, "PaymentWait 150.00 Идет возмещение заказа\nStornoPastOrderRefundIsWriteOff |5|13/12/2026 20:14:47|False", "5");
            Assert.Equal("StornoPastOrderRefundIsWriteOff |5|13/12/2026 20:14:47|False", harness.Call());
            view = harness.Answer(XmlSerializerHelper.Serialize(new CommandResult("StornoPastOrderRefundIsWriteOff") { CommandResultType = CommandResultTypes.Ok }));
            // The success message has the order number filled in.
            Assert.Equal(string.Format(InternalMessage.OrderRefundedSuccessfully, "5"), view.ErrorMsg);
        }

        [Fact]
        public void A_refund_by_product_right_after_a_paid_order_puts_the_till_in_refund_mode()
        {
            var harness = ControllerJobTests.Start("total");
            harness.Press("AddTender 15000");
            harness.Call();
            harness.Answer(ControllerHarness.Result("AddTender", new AddTenderCommandResult { Paid = 15000 }));
            // Full payment finishes the order, which the refund by product then follows.
            Assert.Equal(OrderState.Finished, harness.Controller.OrderNew.State);

            Assert.Equal(WindowState.ManagerApprove, harness.Press("ВозмПоПрод").WindowState);
            ApproveManager(harness);
            // The next order is the refund's: the host is asked for it marked as one.
            Assert.Equal(CashWorkingModes.Refund, harness.Controller.CashWorkingMode);
            Assert.Contains("IsStornoProductMode=True", harness.Call());
        }
    }
}
