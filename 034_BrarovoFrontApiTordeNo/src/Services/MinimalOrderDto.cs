using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;

namespace Brarovo.Front.Api.TordeNo.Services
{
    /// <summary>
    /// DTO заказа для логгинга.
    /// </summary>
    public sealed class MinimalOrderDto
    {
        /// <summary>
        /// Номер.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Внешний номер.
        /// </summary>
        public string ExternalNumber { get; set; }

        /// <summary>
        /// Ревизия.
        /// </summary>
        public int Revision { get; set; }

        /// <summary>
        /// Статус.
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// Источник.
        /// </summary>
        public string OriginName { get; set; }

        /// <summary>
        /// Тип заказа.
        /// </summary>
        public string OrderTypeName { get; set; }

        /// <summary>
        /// Количество блюд.
        /// </summary>
        public int ItemsCount { get; set; }

        /// <summary>
        /// Количество комбо.
        /// </summary>
        public int CombosCount { get; set; }

        /// <summary>
        /// Количество удалённых блюд.
        /// </summary>
        public int RemovedItemsCount { get; set; }

        /// <summary>
        /// Итоговая сумма заказа.
        /// </summary>
        public decimal ResultSum { get; set; }

        /// <summary>
        /// Время открытия заказа.
        /// </summary>
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// Время закрытия заказа.
        /// </summary>
        public DateTime? CloseTime { get; set; }

        /// <summary>
        /// Время закрытия формы заказа.
        /// </summary>
        public DateTime? BillTime { get; set; }

        /// <summary>
        /// Оплаты
        /// </summary>
        public MinimalPayments[] Payments { get; set; } = Array.Empty<MinimalPayments>();

        /// <summary>
        /// Id заказа.
        /// </summary>
        public Guid OrderId { get; set; }

        /// <summary>
        /// Идентификатор терминала в котором последний раз был изменён заказ.
        /// </summary>
        public Guid LastChangedTerminalId { get; set; }

        /// <summary>
        /// Зарегистрирован ли чек заказа до оплаты.
        /// <remarks>Этот флаг всегда будет равен false, если в ресторане отключена регистрация чеков до оплаты.</remarks>
        /// </summary>
        public bool IsFiscalizedBeforePayment { get; set; }

        /// <summary>
        /// Создание экземпляра <see cref="MinimalOrderDto"/> на основании заказа.
        /// </summary>
        /// <param name="order">Сущность заказа.</param>
        /// <returns><see cref="MinimalOrderDto"/></returns>
        public static MinimalOrderDto CreateInstance(IOrder order)
        {
            // Throws so that callers logging inside try/catch get a warning instead of a partial
            // record.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // Status and payment kinds are stored as strings so the logged form does not depend on
            // enum serialization.
            return new MinimalOrderDto
            {
                OrderId = order.Id,
                Number = order.Number,
                Revision = order.Revision,
                StatusName = order.Status.ToString(),
                OpenTime = order.OpenTime,
                BillTime = order.BillTime,
                CloseTime = order.CloseTime,
                ItemsCount = order.Items.Count,
                RemovedItemsCount = order.RemovedItems.Count,
                CombosCount = order.Combos.Count,
                ExternalNumber = order.ExternalNumber,
                OriginName = order.OriginName,
                OrderTypeName = order.OrderType?.Name,
                ResultSum = order.ResultSum,
                Payments = MapPayments(order.Payments),
                IsFiscalizedBeforePayment = order.IsFiscalizedBeforePayment,
                LastChangedTerminalId = order.LastChangedTerminalId
                
            };
        }

        /// <summary>
        /// Called with the order's payments; an empty list gives an empty array.
        /// </summary>
        private static MinimalPayments[] MapPayments(IReadOnlyList<IPaymentItem> orderPayments)
        {
            return orderPayments
                   .Select(payment => new MinimalPayments
                   {
                       Name = payment.Type.Name, 
                       Kind = payment.Type.Kind.ToString(),
                       IsFiscalizedLocally = payment.IsFiscalizedLocally,
                       Sum = payment.Sum,
                       Status = payment.Status.ToString()
                   })
                   .ToArray();
        }
    }
}
