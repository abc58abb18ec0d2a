/*
 * Derives two flags from the cash type at construction: the logic is active for either walk-up
 * window cash type, and counts as a payment terminal only for the type that has a cash register.
 */
namespace BusinessLogicComponent.Controller {
    public class WalkUpWindowLogic {
        private readonly bool isActive;
        private readonly bool isPaymentTerminal;

        public WalkUpWindowLogic(Entities.Enums.CashTypes cashType) {
            isActive = cashType == Entities.Enums.CashTypes.WUW_WithCashRegister ||
                       cashType == Entities.Enums.CashTypes.WUW_WithoutCashRegister;
            isPaymentTerminal = cashType == Entities.Enums.CashTypes.WUW_WithCashRegister;
        }

        public bool IsActive() {
            return isActive;
        }

        public bool IsPaymentTerminal() {
            return isPaymentTerminal;
        }
    }
}
