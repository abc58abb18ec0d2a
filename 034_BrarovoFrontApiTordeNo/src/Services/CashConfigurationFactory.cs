/*
 * Builds the cash-desk configuration for the host terminal from the front operation service.
 * Create looks up the cash register of the single point of sale and rejects a register that does
 * not report OFD support. It picks a cash type from the order origin and whether a register
 * exists. It then reads the host terminal, its settings and the terminal group's main terminal,
 * and logs the resulting CashConfiguration. Configuration problems surface as
 * CalvaraConfigurationException rather than as a partial result.
 */
using System;
using System.Linq;
using Entities.Enums;
using Entities.Exceptions;
using Entities.Models;
using NLog;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Services
{
    /// <summary>
    /// Фабрика конфига кассы.
    /// </summary>
    public class CashConfigurationFactory
    {
        private readonly ILogger logger;
        private readonly IOperationService operationService;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="CashConfigurationFactory"/>
        /// </summary>
        /// <param name="operationService">Cервис iiko Front</param>
        /// <param name="logger">Логер.</param>
        public CashConfigurationFactory(IOperationService operationService, ILogger logger)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Создать экземпляр конфига кассы.
        /// </summary>
        /// <param name="orderOrigin">Тип заказа из внешнего мобильного приложения.</param>
        /// <returns>Возвращает конфиг кассы.</returns>
        public CashConfiguration Create(OrderOriginTypes orderOrigin)
        {
            // Null here means the host has no point of sale, or its point of sale has no cash
            // register. Both cases lead to the without-register cash types.
            var cashRegisterInfo = FindCashRegister();
            var withCash = cashRegisterInfo != null;
            // A register is accepted only if it reports OFD support. With no register the check is
            // skipped.
            if (withCash && !cashRegisterInfo.IsOfdSupported)
            {
                throw new CalvaraConfigurationException("Cash Register is not OFD supported. Check configuration.");
            }

            var cashType = InitCashType(orderOrigin, withCash);

            var host = operationService.GetHostTerminal();
            var hostTerminalSettings = operationService.GetHostTerminalSettings();
            var main = operationService.GetHostTerminalsGroup().MainTerminal;
            // The main terminal must exist and have a non-blank name, since that name is stored in
            // the configuration.
            if (string.IsNullOrWhiteSpace(main?.Name))
            {
                throw new CalvaraConfigurationException("Main terminal name must not be null or empty.");
            }

            // The register number is passed as null when there is no register.
            var cashConfiguration = new CashConfiguration(hostTerminalSettings.IsMainTerminal,
                                                          cashType,
                                                          host.Id,
                                                          host.Name,
                                                          main.Name,
                                                          cashRegisterInfo?.Number);
            // The {@...} placeholder makes NLog log the object's properties rather than its
            // ToString result.
            logger.Info("Cash configuration: {@CashConfiguration}", cashConfiguration);
            return cashConfiguration;
        }

        private ICashRegisterInfo FindCashRegister()
        {
            var pointsOfSale = operationService.GetHostTerminalPointsOfSale();
            var pointOfSaleCount = pointsOfSale.Count;
            // More than one point of sale is a configuration error. Zero is allowed and yields
            // null below.
            if (pointOfSaleCount > 1)
            {
                throw new CalvaraConfigurationException("Founded more than one points of sales, check configuration in iikoOffice.");
            }

            return pointsOfSale.FirstOrDefault()?.CashRegister;
        }

        /// <summary>
        /// Maps the origin and register presence to a cash type. For example, Dt with a register
        /// gives DT_WithCashRegister. Any origin not listed gives Unknown, whether or not there is
        /// a register.
        /// </summary>
        private static CashTypes InitCashType(OrderOriginTypes orderOrigin, bool withCash)
        {
            switch (orderOrigin)
            {
                case OrderOriginTypes.Counter:
                {
                    return withCash ? CashTypes.Counter_WithCashRegister : CashTypes.Counter_WithoutCashRegister;
                }

                case OrderOriginTypes.Dt:
                {
                    return withCash ? CashTypes.DT_WithCashRegister : CashTypes.DT_WithoutCashRegister;
                }

                case OrderOriginTypes.Cafe:
                {
                    return withCash ? CashTypes.Cafe_WithCashRegister : CashTypes.Cafe_WithoutCashRegister;
                }

                case OrderOriginTypes.Wuw:
                {
                    return withCash ? CashTypes.WUW_WithCashRegister : CashTypes.WUW_WithoutCashRegister;
                }

                case OrderOriginTypes.ColdKiosk:
                {
                    return withCash ? CashTypes.COLDKIOSK_WithCashRegister : CashTypes.COLDKIOSK_WithoutCashRegister;
                }

                default:
                    return CashTypes.Unknown;
            }
        }
    }
}
