using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Services;
using Entities.Enums;
using Entities.Exceptions;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.DevToolsAndCaches
{
    [Collection("Host")]
    public class TerminalConfigurationTests
    {
        [Fact]
        public void Terminal_configuration_comes_from_the_host_and_refuses_what_the_host_has_set_up_wrongly()
        {
            var (host, _) = TestHost.FreshHost();
            var cashFactory = new CashConfigurationFactory(host, TestHost.Logger);
            // Both factories read the same fresh host. Changes to host.Data below show up on the
            // next call without rebuilding them.
            var sectionFactory = new RestaurantConfigurationFactory(TestHost.Settings().OrderOriginMappings, host);

            var cash = cashFactory.Create(OrderOriginTypes.Dt);
            var section = sectionFactory.BuildHostRestaurantSection(OrderOriginTypes.Dt);
            Assert.Equal(CashTypes.DT_WithCashRegister, cash.CashType);
            Assert.True(cash.IsMainCashTerminal);
            Assert.Equal("Авто", section.LinkedRestaurantSectionName);
            Assert.Equal(new[] { "Зал", "Авто" }, section.AvailableForLinkingRestaurantSectionNames);
            // A Pos origin gets Unknown instead of a DT cash type.
            Assert.Equal(CashTypes.Unknown, cashFactory.Create(OrderOriginTypes.Pos).CashType);

            // Turning off the fiscal cheque before payment on this host section makes the Dt
            // section build throw.
            host.Data.RestaurantSections[1].FiscalChequeBeforePaymentEnabled = false;
            Assert.Throws<CalvaraConfigurationException>(() => sectionFactory.BuildHostRestaurantSection(OrderOriginTypes.Dt));
            // A cash register without OFD support is refused for Dt.
            host.Data.CashRegister.IsOfdSupported = false;
            Assert.Throws<CalvaraConfigurationException>(() => cashFactory.Create(OrderOriginTypes.Dt));
            // With no cash register at all, Dt falls back to the type without a register instead
            // of throwing.
            host.Data.CashRegister = null;
            Assert.Equal(CashTypes.DT_WithoutCashRegister, cashFactory.Create(OrderOriginTypes.Dt).CashType);
        }
    }
}
