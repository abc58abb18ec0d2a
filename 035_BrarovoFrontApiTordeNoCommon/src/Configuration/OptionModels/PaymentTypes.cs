namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Names of the payment types as they are set up in the system.
    /// </summary>
    public class PaymentTypes
    {
        /// <summary>
        /// Название типа оплаты СБП (для полностью оплаты картой)
        /// </summary>
        public string SBPPaymentTypeName { get; set; }

        /// <summary>
        /// Название типа оплаты картой (для полностью оплаты картой)
        /// </summary>
        public string CardPaymentTypeName { get; set; }

        /// <summary>
        /// Название типа оплаты наличкой (для оплаты сдачи)
        /// </summary>
        public string CashPaymentTypeName { get; set; }

        /// <summary>
        /// Название типа оплаты ОМС
        /// </summary>
        public string EmployeeMealsPaymentTypeName { get; set; }
    }
}
