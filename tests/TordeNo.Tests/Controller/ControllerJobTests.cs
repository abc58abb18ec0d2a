using System;
using System.Collections.Generic;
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
    /// One test per job group: the presses go to the controller as the view sends them, and each
    /// case checks what the controller then asks of the model ("call:") or the screen it draws
    /// ("screen:" window state, "add:" additional screen, "mode:" working mode).
    /// Open order: none, "sales" (order 7 restored in sales) or "total" (restored at its total).
    /// </summary>
    public class ControllerJobTests
    {
        private static readonly ProductDto Burger = new ProductDto
        {
            Name = "Бургер", Number = "100", ProductTypes = InternalProductTypes.Dish, ProductId = Guid.NewGuid(),
            SizeWithPrices = new List<SizeWithPricesDto>
            {
                new SizeWithPricesDto { ProductSizeName = "Средний", DefaultPrice = 15000, ActiveInDefault = true },
                new SizeWithPricesDto { ProductSizeName = "Большой", DefaultPrice = 18000, ActiveInDefault = true },
            }
        };

        /// <summary>
        /// The combo has one group, with the burger at its medium size.
        /// </summary>
        private static readonly ComboDto Combo = new ComboDto
        {
            Code = "500", Name = "Комбо",
            ComboSizeWithPrice = new List<ComboSizeWithPriceDto> { new ComboSizeWithPriceDto { ComboSizeName = "Средний", ExternalCalculatedPrice = 30000 } },
            VariableGroups = new List<ComboGroupDto>
            {
                new ComboGroupDto
                {
                    Name = "Основное",
                    Products = new List<ComboProductDto>
                    {
                        new ComboProductDto { Number = "100", SizeMap = new List<ComboSizeMapItemDto> { new ComboSizeMapItemDto { ComboSize = "Средний", ProductSize = "Средний", Price = 15000 } } }
                    }
                }
            }
        };

        /// <summary>
        /// A register status of 1 means sales are open. Any other value stops after the start
        /// screen.
        /// </summary>
        internal static ControllerHarness Start(string order, int registerStatus = 1)
        {
            var harness = new ControllerHarness();
            harness.Start(new GetInitialDataCommandResult
            {
                CashNumber = "1", CashierName = "Иванов", IsCashierLogged = true, CashRegisterStatus = registerStatus, IsConfigWithCashRegister = true,
                ProductsAndCombosData = new ProductsWithCombosData { Products = new[] { Burger }, Combos = new[] { Combo } }
            });
            // The start screen is taken here, so later presses return only the screens they cause.
            harness.Take<ViewData>();
            if (registerStatus != 1)
                return harness; // sales are closed: no order is asked for
            // The trailing space is the argument list, which is empty here.
            Assert.Equal("GetLastOrder ", harness.Call());
            var lastOrder = new OrderDto
            {
                OrderNumber = 7, Id = Guid.NewGuid(), Revision = 2, Total = 15000,
                TotalTimeStamp = order == "total" ? DateTime.Now.ToString("O") : null, IsTotalScreenLast = order == "total" ? "True" : null,
                Items = new List<ItemDto> { new ItemDto { Id = Guid.NewGuid(), Article = "100", Amount = 1, Name = "Бургер", Cost = 15000, ResultSum = 15000, Size = "Средний" } }
            };
            // For "none" the answer is a GetLastOrder result without an order.
            var view = harness.Answer(order == "none" ? XmlSerializerHelper.Serialize(new CommandResult("GetLastOrder")) : ControllerHarness.Result("GetLastOrder", lastOrder));
            // The restored order is on the receipt; at its total the payment screen is open.
            Assert.Equal(order != "none", view.ReceiptLines.Contains("БУРГЕР"));
            Assert.Equal(order == "total" ? WindowState.Tender : WindowState.Products, view.WindowState);
            // Restoring an order sends nothing more to the model.
            Assert.Null(harness.Call());
            return harness;
        }

        private static void PressAndCheck(string order, string presses, string expected, int registerStatus = 1)
        {
            var harness = Start(order, registerStatus);
            ViewData view = null;
            foreach (var press in presses.Split('|'))
                view = harness.Press(press) ?? view;
            // Only the last call to the model is checked.
            var call = harness.Call();

            // The expectation is split at the first colon into its kind and value.
            var kind = expected.Substring(0, expected.IndexOf(':'));
            var value = expected.Substring(kind.Length + 1);
            switch (kind)
            {
                // A "call:" value is a substring match; no call counts as empty and fails.
                case "call": Assert.Contains(value, call ?? string.Empty); break;
                case "screen": Assert.Equal(value, view.WindowState.ToString()); break;
                case "add": Assert.Equal(value, view.AdditionalScreen); break;
                case "mode": Assert.Equal(value, view.CashWorkingMode.ToString()); break;
                default: throw new ArgumentException(expected);
            }
        }

        [Theory]
        [InlineData("none", "AddProduct 100 0", "call:CreateOrder False")]
        [InlineData("sales", "AddProduct 100 0", "call:\nChangeOrderItemAmount 7 ")]
        [InlineData("sales", "AddCombo 500", "call:\nMakeCombo 7 ")]
        [InlineData("sales", "Selected 0|ChangeSize Большой", "call:Большой")]
        [InlineData("sales", "_Без", "add:БезМодификатор")]
        [InlineData("sales", "УдалЗаказ", "call:\nDeleteProduct 7 ")]
        [InlineData("sales", "ИтогЗл", "call:PrintOrderItems 7 ")]
        public void Order_entry(string order, string presses, string expected) => PressAndCheck(order, presses, expected);

        [Fact]
        public void A_newer_revision_of_the_open_order_with_the_same_content_is_not_loaded_again()
        {
            var harness = Start("sales");
            var saved = harness.Controller.OrderNew.SavedOrder;
            // Same content, newer revision: no screen is drawn, and the saved revision stays at 2.
            harness.Give(new ControllerNotificationData { NotificationType = "OrderChanged", NotificationOrderData = saved with { Revision = 3 } });
            Assert.Null(harness.Take<ViewData>());
            Assert.Equal(2, harness.Controller.OrderNew.SavedRevisionNumber);
        }

        [Theory]
        [InlineData("AddTender 15000", "call:AddTender 7 ")]
        [InlineData("AddTenderCard 15000", "call:AddTenderCard 7 ")]
        [InlineData("AddTenderSbp 1", "call:AddTenderSbp 7 ")]
        [InlineData("AddWriteOffTender 15000 Питание&персонала", "screen:WriteOffWait")]
        [InlineData("AddTender 15000", "screen:PaymentWait")]
        public void Payment(string presses, string expected) => PressAndCheck("total", presses, expected);

        [Theory]
        [InlineData("Списан", "screen:ManagerApprove")]
        [InlineData("ЕдаДляСотр", "mode:EmployeeFood")]
        public void Write_off_and_employee_meals_start_from_no_order(string presses, string expected) => PressAndCheck("none", presses, expected);

        [Theory]
        [InlineData("СнятКассир|Да", "call:UnregisterCashier", 1)]
        [InlineData("ОткрДняВФР", "screen:ManagerApprove", 0)]
        public void Cashier_session_and_day(string presses, string expected, int registerStatus) => PressAndCheck("none", presses, expected, registerStatus);

        [Fact]
        public void Storno_and_history()
        {
            var harness = Start("none");
            // A refund needs the manager: his id and code go to the model, its approval opens the search.
            Assert.Equal(WindowState.ManagerApprove, harness.Press("ВозмЗак").WindowState);
            // The manager's id and code follow the action.
            harness.Press("ManagerApprove", "1", "1234");
            Assert.Equal("CheckManagerPermissions 1 1234", harness.Call());
            Assert.Equal(WindowState.StornoSearchChoice, harness.Answer(XmlSerializerHelper.Serialize(new CommandResult("CheckManagerPermissions") { CommandResultType = CommandResultTypes.Ok, Value = "True" })).WindowState);
            harness.Press("Назад");
            harness.Press("ИсторияЗаказов");
            Assert.Equal("OrdersHistory ", harness.Call());
        }

        [Theory]
        [InlineData("Доставка", "mode:Delivery")]
        [InlineData("МобЗаказ", "call:GetCachedMobileOrders")]
        public void Delivery_and_mobile_orders(string presses, string expected) => PressAndCheck("none", presses, expected);

        [Theory]
        [InlineData("none", "МенюУпрКухн", "call:GetKitchenStatuses")]
        [InlineData("sales", "ГрильМеню", "screen:GrillMenu")]
        public void Kitchen_and_grill(string order, string presses, string expected) => PressAndCheck(order, presses, expected);

        [Fact]
        public void Stop_list() => PressAndCheck("none", "УпрСтопЛистПрод", "screen:Function");

        [Theory]
        [InlineData("sales", "ВводQRкод", "screen:QRCode")]
        [InlineData("total", "ЛояльностьСписатьБаллы", "call:ApplyLoyaltyPoints 7 ")]
        public void Qr_and_loyalty(string order, string presses, string expected) => PressAndCheck(order, presses, expected);

        [Theory]
        [InlineData("ReportMarkup X", "call:ReportMarkup X")]
        [InlineData("ПечКопЧек", "screen:PrintChequeSearchChoice")]
        public void Reports_and_printing(string presses, string expected) => PressAndCheck("none", presses, expected);

        [Fact]
        public void A_printed_copy_of_a_cheque_goes_back_to_the_product_screen_it_was_asked_from()
        {
            var harness = Start("none");
            harness.Press("ОбедЗавтр");
            harness.Press("ПечКопЧек");
            // The copy is asked for as "|number|close time|False", which is passed to the model
            // unchanged.
            harness.Press("PrintCashMemoChequeOrderProducts |5|13/12/2026 20:14:47|False");
            Assert.Equal("PrintCashMemoChequeOrderProducts |5|13/12/2026 20:14:47|False", harness.Call());
            harness.Answer(XmlSerializerHelper.Serialize(new CommandResult("PrintCashMemoChequeOrderProducts") { CommandResultType = CommandResultTypes.Ok, Value = "True" }));
            var view = harness.Press("ОК");
            // The product screen returned to is the one opened before the copy was asked for, not
            // a default.
            Assert.Equal((WindowState.Products, "Завтр"), (view.WindowState, view.Screen));
        }

        [Theory]
        [InlineData("ПоверхВсехОкон", "screen:SelectAlwaysOnTop")]
        [InlineData("НазначГлавЭкр", "screen:ChooseMainDisplay")]
        public void Settings_buttons(string presses, string expected) => PressAndCheck("none", presses, expected);
    }
}
