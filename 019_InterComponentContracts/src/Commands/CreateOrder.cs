using System;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Создаёт заказ/открывает существующий на клиенте кассы.
    /// Но всегда открытым становится заказ без формы доставки. То есть создание заказа-доставки через метод не работает.
    /// </summary>
    public class CreateOrder : IPluginCommand
    {
        /// <summary>
        /// Создать заказ/открыть существующий на клиенте кассы, без формы доставки.
        /// </summary>
        /// <param name="comment">Комментарий к заказу</param>
        public CreateOrder(string comment, bool isSkipCar)
        {
            // An empty comment is accepted; only null throws.
            Comment = comment ?? throw new ArgumentNullException(nameof(comment));
            // The public setters let both values be changed after construction, bypassing the null
            // check.
            IsSkipCar = isSkipCar;
        }

        /// <summary>
        /// Создавать без карточки
        /// </summary>
        public bool IsSkipCar { get; set; }

        /// <summary>
        /// Комментарий к заказу
        /// </summary>
        public string Comment { get; set; }
    }
}
