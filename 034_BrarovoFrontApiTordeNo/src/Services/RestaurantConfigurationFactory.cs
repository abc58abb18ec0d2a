/*
 * Builds the restaurant section configuration for the host terminal. It maps the order origin to a
 * section name through the configured origin mappings and finds that section among the host
 * terminal's restaurant sections. That section must have fiscal cheque before payment enabled. The
 * result holds its name together with the names of every section that the mappings recognise as an
 * origin.
 */
using System;
using System.Linq;
using Entities;
using Entities.Exceptions;
using Entities.Models;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using OrderOriginMapper = Entities.OrderOriginMapper;

namespace Brarovo.Front.Api.TordeNo.Services
{
    /// <summary>
    /// Фабрика конфига ресторана.
    /// </summary>
    public class RestaurantConfigurationFactory
    {
        private readonly OrderOriginMappings mappings;
        private readonly IOperationService operationService;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="RestaurantConfigurationFactory"/>
        /// </summary>
        /// <param name="mappings">Настройка соответствия типов заказа из внешней системы и iikoFront.</param>
        /// <param name="operationService">Cервис iiko Front</param>
        public RestaurantConfigurationFactory(OrderOriginMappings mappings, IOperationService operationService)
        {
            this.mappings = mappings ?? throw new ArgumentNullException(nameof(mappings));
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
        }

        /// <summary>
        /// Создать уникальный конфиг ресторана.
        /// </summary>
        /// <param name="orderOrigin">Тип заказа из внешней системы</param>
        /// <exception cref="CalvaraConfigurationException"/>
        /// <returns>Возвращает  конфиг ресторана.</returns>
        public RestaurantSection BuildHostRestaurantSection(OrderOriginTypes orderOrigin)
        {
            var restaurantSections = operationService.GetHostTerminalRestaurantSections();
            // An empty section list fails here, with its own message, before the name lookup.
            if (!restaurantSections.Any())
            {
                throw new CalvaraConfigurationException("Could not found terminal restaurant section, check configuration in iikoOffice.");
            }

            var restaurantName = OrderOriginMapper.ToSectionName(orderOrigin, mappings);

            var restaurant =
                restaurantSections.FirstOrDefault(a => a.Name == restaurantName);
            if (restaurant == null)
            {
                throw new CalvaraConfigurationException("Could not found restaurant by name " + restaurantName + ", check configuration in iikoOffice.");
            }

            if (!restaurant.FiscalChequeBeforePaymentEnabled)
            {
                // The message names the section as the terminal group name, a dot, then the
                // section name.
                throw new CalvaraConfigurationException($"In the host restaurant section with name: \"{restaurant.TerminalsGroup.Name}.{restaurant.Name}\", disabled fiscal cheque before payment. Check configuration in iikoOffice.");
            }

            // The list includes the host section itself when it maps and skips sections whose
            // names have no mapping. For example, with sections A, B and C where only A and C map,
            // the result is A and C.
            var restaurants = restaurantSections.Select(a => a.Name)
                                                .Where(a => OrderOriginMapper.TryGetOrderOrigin(a, mappings, out _))
                                                .ToArray();
            return new RestaurantSection(restaurant.Name, restaurants);
        }
    }
}
