using Brarovo.Front.Api.TordeNo.Common;
using CommandProcessorComponent.ValidationRules;
using Entities.Exceptions;
using Xunit;
using static TordeNo.Tests.Services.TestHost;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// The cashier, the manager and the register's day through the command processor, and the rules an order
    /// is created under.
    /// </summary>
    [Collection("Host")]
    public class CashierSessionTests
    {
        [Fact]
        public void Cashier_and_manager_log_in_and_the_register_day_is_closed_and_opened()
        {
            using var t = new Terminal();
            var register = t.Host.Data.CashRegister;
            // Code 201 resolves to a cashier, while an unknown code gives the retry message rather
            // than an exception.
            Assert.Equal("Петров", t.Ok("GetCashierInfo 201"));
            Assert.Equal(InternalMessage.InvalidCashierIdentifierRetry, t.Error("GetCashierInfo B999"));
            // A wrong password is reported in the same way as an unknown user.
            Assert.Equal("Incorrect combination of personal code and password or user not found!", t.Error("CheckManagerPermissions 201 1111"));
            t.ManagerLogin();

            t.Ok("CloseDayFr");
            Assert.NotNull(t.Host.TryGetCafeSessionByCashRegister(register)); // the cashier stays on shift
            // Orders are refused while the register day is closed, even though the cashier is
            // still on shift.
            Assert.Equal(InternalMessage.CannotCreateOrderCashSessionClosed, t.Error("CreateOrder false"));
            t.Ok("OpenDayFr");
            // Opening an already open day is an error, not a no-op.
            Assert.Contains("уже открыт", t.Error("OpenDayFr"));
            // The automatic shift runs as the service manager, whom the host does not know.
            Assert.Equal(InternalMessage.AutoShiftReopenErrorServiceRequired, t.Error("AutoShiftCashRegisterSession"));

            t.Ok("CashRegisterOpenDrawer");
            Assert.True(t.Host.CashRegisterDrawerIsOpened(register, t.Processor.CashierService.GetRegisteredCashierCredentials()));
            t.Host.CloseCashDrawer();
            t.Ok("UnregisterCashier");
            Assert.False(t.Processor.CashierService.IsCashierRegistered());
            // After unregistering, another cashier can register on the same terminal.
            Assert.Equal("Иванова", t.Ok("RegisterCashier 101"));
        }

        [Fact]
        public void An_order_is_refused_without_a_cashier_or_an_open_register_day()
        {
            using var t = new Terminal();
            var credentials = t.Processor.CashierService.GetRegisteredCashierCredentials();
            var opened = new IsCashRegisterOpened(t.Host, Logger, t.Settings);
            // This check passes first, so the failures below come from the null credentials and
            // the changed setting alone.
            opened.Validate(credentials);

            var error = Assert.Throws<BusinessValidationException>(() => new IsCashierRegistered(Logger).Validate(null));
            // The message must also be flagged to show in the UI.
            Assert.Equal((InternalMessage.CashierNotRegistered, true), (error.Message, error.IsNeedToShowInUi));
            // With null credentials the register check reports the fiscal printer as unavailable.
            Assert.Equal(InternalMessage.CannotCreateOrderFiscalPrinterUnavailable, Assert.Throws<BusinessValidationException>(() => opened.Validate(null)).Message);
            // The dev flag makes the register report an exceeded session; the CreateOrder command
            // must give the same refusal as the rule called directly.
            t.Settings.DevParams.CashRegisterExceededStatusEnabled = true;
            Assert.Equal(InternalMessage.CannotCreateOrderCashSessionExceeded, Assert.Throws<BusinessValidationException>(() => opened.Validate(credentials)).Message);
            Assert.Equal(InternalMessage.CannotCreateOrderCashSessionExceeded, t.Error("CreateOrder false"));
        }
    }
}
