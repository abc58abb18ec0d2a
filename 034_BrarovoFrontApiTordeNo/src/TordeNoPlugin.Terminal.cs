using Brarovo.Front.Api.TordeNo.Services;
using Entities.Models;

namespace Brarovo.Front.Api.TordeNo
{
    public sealed partial class TordeNoPlugin
    {
        /// <summary>
        /// This terminal's configuration (cash type, main terminal, cash register, restaurant section),
        /// handed to the components and handlers that take it.
        /// </summary>
        public CashConfiguration CashConfiguration { get; private set; }

        /// <summary>
        /// Builds the terminal's configuration from the host; a terminal the host has set up wrongly throws
        /// CalvaraConfigurationException.
        /// </summary>
        private CashConfiguration CreateCashConfiguration()
        {
            var operations = PluginContext.Operations;
            var orderOrigin = Settings.Common.OrderOrigin;
            var cashConfiguration = new CashConfigurationFactory(operations, Logger).Create(orderOrigin);
            cashConfiguration.SetRestaurantSection(new RestaurantConfigurationFactory(Settings.OrderOriginMappings, operations).BuildHostRestaurantSection(orderOrigin));
            return cashConfiguration;
        }
    }
}
