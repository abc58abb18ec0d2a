using Entities.Enums;

namespace BusinessLogicComponent.Controller
{
    /// <summary>
    /// Вспомогательный класс для работы с режимами кафе
    /// </summary>
    public class CafeLogic
    {
        private readonly bool isActive;

        private readonly bool isPaymentTerminal;

        /// <summary>
        /// Cafe mode covers both cafe terminal types; only the cafe payment terminal type sets the
        /// payment terminal flag.
        /// </summary>
        public CafeLogic(CashTypes cashType)
        {
            isActive = cashType == CashTypes.Cafe_WithCashRegister
                       || cashType == CashTypes.Cafe_WithoutCashRegister;

            isPaymentTerminal = cashType == CashTypes.Cafe_WithCashRegister;
        }

        /// <summary>
        /// Метод возвращает является ли текущий режим кафе активным
        /// </summary>
        public bool IsActive()
        {
            return isActive;
        }

        /// <summary>
        ///  Метод возвращает является ли сейчас режим платежного терминала для кафе
        /// </summary>
        public bool IsPaymentTerminal()
        {
            return isPaymentTerminal;
        }
    }
}
