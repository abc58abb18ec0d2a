namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Состояния оплаты заказа
    /// </summary>
    public enum PayOrderStatus
    {
        /// <summary> Оплата не произошла. </summary>
        Failed,

        /// <summary> Оплата добавлена в заказ. </summary>
        PaymentWasAdded,

        /// <summary> Оплата прошла успешно. </summary>
        PaidSuccess,

        /// <summary> Оплата прошла успешно, но нефискальный чек напечатать не удалось. </summary>
        PaidSuccessButNotPrintedNonFiscalReceipt,
    }
}
