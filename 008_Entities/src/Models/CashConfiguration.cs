using System;
using Entities.Enums;

namespace Entities.Models
{
    /// <summary>
    /// Terminal settings; the section is attached after construction through SetRestaurantSection
    /// and stays null until then.
    /// </summary>
    public class CashConfiguration
    {
        public CashConfiguration(
            bool isMainCashTerminal,
            CashTypes cashType,
            Guid terminalId,
            string terminalName,
            string mainTerminalName,
            int? cashRegisterNumber)
        {
            CashType = cashType;
            TerminalId = terminalId;
            TerminalName = terminalName;
            CashRegisterNumber = cashRegisterNumber;
            IsMainCashTerminal = isMainCashTerminal;
            MainTerminalName = mainTerminalName;
        }

        public RestaurantSection RestaurantSection { get; private set; }

        /// <summary>
        /// True only for the *_WithCashRegister types; Unknown and any value outside the enum give
        /// false.
        /// </summary>
        public bool IsConfigWithCashRegister
        {
            get
            {
                switch (CashType)
                {
                    case CashTypes.DT_WithCashRegister:
                    case CashTypes.Counter_WithCashRegister:
                    case CashTypes.WUW_WithCashRegister:
                    case CashTypes.Cafe_WithCashRegister:
                    case CashTypes.COLDKIOSK_WithCashRegister:
                    case CashTypes.CalvaraDeliveryWithCash:
                    case CashTypes.CalvaraPickupWithCash:
                    case CashTypes.CalvaraDeliveryServiceDeliveryWithCash:
                    case CashTypes.CalvaraDeliveryServicePickupWithCash:
                    case CashTypes.CalvaraDeliveryServiceExpressWithCash:
                        return true;
                    case CashTypes.Unknown:
                    case CashTypes.DT_WithoutCashRegister:
                    case CashTypes.Counter_WithoutCashRegister:
                    case CashTypes.WUW_WithoutCashRegister:
                    case CashTypes.Cafe_WithoutCashRegister:
                    case CashTypes.COLDKIOSK_WithoutCashRegister:
                    case CashTypes.CalvaraDeliveryCard:
                    case CashTypes.CalvaraPickupCard:
                    case CashTypes.CalvaraDeliveryServiceDeliveryCard:
                    case CashTypes.CalvaraDeliveryServicePickupCard:
                    case CashTypes.CalvaraDeliveryServiceExpressCard:
                        return false;
                    default:
                        return false;
                }
            }
        }

        public CashTypes CashType { get; }
        public Guid TerminalId { get; }
        public string TerminalName { get; }
        public int? CashRegisterNumber { get; }
        public bool IsMainCashTerminal { get; }
        public string MainTerminalName { get; }

        /// <summary>
        /// Rejects null so a section, once set, cannot be cleared.
        /// </summary>
        public void SetRestaurantSection(RestaurantSection restaurantSection)
        {
            RestaurantSection = restaurantSection ?? throw new ArgumentNullException(nameof(restaurantSection));
        }
    }
}
