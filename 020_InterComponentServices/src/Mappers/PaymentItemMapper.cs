/*
 * Maps live and past payments into payment DTOs in hundredths. Each list overload maps its items
 * one by one through the matching single-item overload. Both single-item overloads classify the
 * payment type the same way: cash, card and write-off kinds map directly, while external kinds are
 * resolved by name against the configured SBP, card and non-fiscal payment names.
 */
using System;
using NLog;
using System.Collections.Generic;
using System.Linq;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using PaymentTypes = Brarovo.Front.Api.TordeNo.Common.Enums.PaymentTypes;
using Brarovo.Front.Api.Data.Orders;

namespace InterComponentServices.Mappers
{
    public class PaymentItemMapper : IPaymentItemMapper
    {
        private readonly ILogger log;
        /// <summary>
        /// Names of payment types treated as non-fiscal, taken from settings once in the
        /// constructor; duplicate names collapse into one entry.
        /// </summary>
        private readonly HashSet<string> nonFiscalPayments;
        private readonly Settings settings;

        public PaymentItemMapper(ILogger log, Settings settings)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            // Settings.NonFiscalPayments must be set with a non-null option list, or construction
            // fails with an exception.
            this.nonFiscalPayments =
                new HashSet<string>(settings.NonFiscalPayments.PaymentsOption.Select(p => p.PaymentType));
        }

        public List<PaymentDto> MapToDto(IReadOnlyList<IPaymentItem> paymentItems)
        {
            return paymentItems.Select(x => MapToDto(x)).ToList();
        }

        public List<PaymentDto> MapToDto(IReadOnlyList<PastOrderPayment> paymentItems)
        {
            return paymentItems.Select(x => MapToDto(x)).ToList();
        }

        public PaymentDto MapToDto(IPaymentItem paymentItem)
        {
            return new PaymentDto
            {
                Name = paymentItem.Type.Name,
                Value = (int) (paymentItem.Sum * 100),
                Type = PaymentTypeKindMapToDto(paymentItem.Type.Kind, paymentItem.Type.Name),
                Status = PaymentStatusMapToDto(paymentItem.Status)
            };
        }

        /// <summary>
        /// Past payments have no status of their own here, so every one is reported as Processed.
        /// </summary>
        public PaymentDto MapToDto(PastOrderPayment paymentItem)
        {
            return new PaymentDto
            {
                Name = paymentItem.PaymentType.Name,
                Value = (int) (paymentItem.Sum * 100),
                Type = PaymentTypeKindMapToDto(paymentItem.PaymentType.Kind, paymentItem.PaymentType.Name),
                Status = InternalPaymentStatus.Processed
            };
        }

        /// <summary>
        /// Voided becomes Storned and Expected becomes New; every other status, including any added
        /// later, becomes Error rather than throwing.
        /// </summary>
        private static InternalPaymentStatus PaymentStatusMapToDto(PaymentStatus axStatus)
        {
            switch (axStatus)
            {
                case PaymentStatus.Processed:
                    return InternalPaymentStatus.Processed;
                case PaymentStatus.Voided:
                    return InternalPaymentStatus.Storned;
                case PaymentStatus.Expected:
                    return InternalPaymentStatus.New;
            }

            return InternalPaymentStatus.Error;
        }

        private PaymentTypes PaymentTypeKindMapToDto(PaymentTypeKind type, string paymentTypeName)
        {
            switch (type)
            {
                case PaymentTypeKind.Cash:
                    return PaymentTypes.Cash;
                case PaymentTypeKind.Card:
                    return PaymentTypes.Card;
                case PaymentTypeKind.Writeoff:
                    return PaymentTypes.WriteOff;
                case PaymentTypeKind.External:
                    // The name checks run in sequence and a later match overrides an earlier one.
                    // A name that is both the configured card name and a non-fiscal name ends as
                    // NonFiscalPayment, and a name matching nothing stays Unknown.
                    PaymentTypes paymentType = PaymentTypes.Unknown;

                    if (paymentTypeName == settings.PaymentTypes.SBPPaymentTypeName)
                    {
                        paymentType = PaymentTypes.Sbp;
                    }

                    if (paymentTypeName == settings.PaymentTypes.CardPaymentTypeName)
                    {
                        paymentType = PaymentTypes.Card;
                    }

                    if (nonFiscalPayments.Contains(paymentTypeName))
                    {
                        paymentType = PaymentTypes.NonFiscalPayment;
                    }

                    // Only external and unlisted kinds are logged, since their result depends on
                    // names or falls back to Unknown.
                    LogNonSpecificMap(type, paymentTypeName, paymentType);

                    return paymentType;
                default:
                    PaymentTypes defaultPaymentType = PaymentTypes.Unknown;

                    LogNonSpecificMap(type, paymentTypeName, defaultPaymentType);

                    return defaultPaymentType;
            }
        }

        private void LogNonSpecificMap(PaymentTypeKind type, string paymentTypeName, PaymentTypes targetType)
        {
            // Checking the level first skips building the trace arguments when tracing is off.
            if (log.IsTraceEnabled)
            {
                log.Trace("Payment type: {@PaymetnTypeKind} with name: {@PaymentTypeName} mapped to {@PaymentTypes}",
                    type, paymentTypeName, targetType);
            }
        }
    }
}
