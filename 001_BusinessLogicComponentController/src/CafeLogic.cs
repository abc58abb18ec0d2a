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
            isActive = cashType == CashTypes.CafePaymentTerminal
                       || cashType == CashTypes.CafeCashTerminal;

            isPaymentTerminal = cashType == CashTypes.CafePaymentTerminal;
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
