using Entities.Enums;

namespace BusinessLogicComponent.Controller
{
    /// <summary>
    /// Вспомогательный класс для работы с режимами холодного киоска
    /// </summary>
    public class ColdKiosk
    {
        private readonly bool isActive;

        private readonly bool isPaymentTerminal;

        /// <summary>
        /// Cold kiosk mode covers both cold kiosk terminal types; only the cold kiosk payment
        /// terminal type sets the payment terminal flag.
        /// </summary>
        public ColdKiosk(CashTypes cashType)
        {
            isActive = cashType == CashTypes.COLDKIOSK_WithCashRegister
                       || cashType == CashTypes.COLDKIOSK_WithoutCashRegister;

            isPaymentTerminal = cashType == CashTypes.COLDKIOSK_WithCashRegister;
        }

        /// <summary>
        /// Метод возвращает является ли текущий режим холодного киоска активным
        /// </summary>
        public bool IsActive()
        {
            return isActive;
        }

        /// <summary>
        ///  Метод возвращает является ли сейчас режим платежного терминала для холодного киоска
        /// </summary>
        public bool IsPaymentTerminal()
        {
            return isPaymentTerminal;
        }
    }
}
