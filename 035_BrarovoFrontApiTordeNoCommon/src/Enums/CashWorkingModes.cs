namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Режимы работы с заказом.
    /// Доставка(Доставка), Возврат(Выбрать товары для операции возврата) и Списание (Выбор товаров для спимсания) 
    /// - режимы несовместимы друг с другом и должны остаться только один включенным из трех.
    /// </summary>
    public enum CashWorkingModes
    {
        /// <summary>Обычный режим работы</summary>
        Normal = 0,
        /// <summary>Режим работы с доставкой</summary>
        Delivery = 1,
        /// <summary>Режим работы с возвратом</summary>
        Refund = 2,
        /// <summary>Режим работы со списанием</summary>
        WriteOff = 3,
        /// <summary> Режим работы с Неффискально чек формируется для оплаты </summary>
        NonFiscalPayment = 4,
        /// <summary>Прием питания сотрудника</summary>
        EmployeeFood = 5,
    }
}
