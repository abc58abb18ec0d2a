/*
 * Static predicates that sort a user action string into groups by exact, case-sensitive comparison
 * against fixed labels, so a caller can choose how each action is routed. The methods share no
 * state and can be called in any order. "ОтменаДоставки" belongs to two groups,
 * IsFunctionInputToSendUnchangedWithKeyboardReset and IsActionToSendToControllerUnchanged, so
 * which routing applies depends on which check the caller runs first.
 */
namespace ViewComponent.Helpers
{
    using System;

    using Brarovo.Front.Api.TordeNo.Common;
    using Brarovo.Front.Api.TordeNo.Common.Configuration;

    using global::ViewComponent.View;

    internal static class CheckAction
    {
        /// <summary>
        /// Matches 33 exact labels plus any action beginning with "ДостСлужба" or "МенюСбр", so a
        /// suffixed value such as "ДостСлужба2" also returns true. StartsWith(string) compares
        /// using the current culture. A null userAction fails every equality test and then throws
        /// NullReferenceException at the first StartsWith call, so callers must pass a non-null
        /// string.
        /// </summary>
        public static bool IsFunctionInputToSendUnchangedWithKeyboardReset(string userAction)
        {
            return userAction == "СнятКассир" ||
                userAction == "ПостКассир" ||
                userAction == "ОткрДняВФР" ||
                userAction == "ЗакрДняВФР" ||
                userAction == "ОткрДенЯщ" ||
                userAction == "Списан" ||
                userAction == "ЗаблокКассу" ||
                userAction == "РазблКассу" ||
                userAction == "ПЕРЕДАЧА" ||
                userAction == "ПропустМаш" ||
                userAction == "ВозмПоПрод" ||
                userAction == "ОтменМобЗак" ||
                userAction == "СохранМобЗак" ||
                userAction == "ОтменОплМоб" ||
                userAction == "ОплМоб" ||
                userAction == "СверИтогБанк" ||
                userAction == "ОтменаДоставки" ||
                userAction == "ДостТипКурьер" ||
                userAction == "ДостТипСамовывоз" ||
                userAction == "СинхВрем" ||
                userAction == "ОбнСотр" ||
                userAction == "СчитЯвк" ||
                userAction == "ПоверхВсехОкон" ||
                userAction == "СтатусЗагрузки" ||
                userAction == "МенюСбросЗак" ||
                userAction == "РаннерАр" ||
                userAction == "ВклПровДенежЯщ" ||
                userAction == "ОтклПровДенежЯщ" ||
                userAction == "УдалениеЗависшихЗаказов" ||
                userAction == "ВыборКаналаПродаж" ||
                userAction.StartsWith("ДостСлужба") ||
                userAction.StartsWith("МенюСбр") ||
                userAction == "ПокКодПрод" ||
                userAction == "СкрКодПрод" ||
                userAction == "ПросроченныеЗаказыМиниОРБ";
        }

        /// <summary>
        /// A switch on a string compares ordinally, so only these twelve exact labels return true.
        /// A null value falls through to default and returns false.
        /// </summary>
        public static bool IsFunctionActionToSendUnchanged(string userAction)
        {
            switch (userAction)
            {
                case "ОтменСпис":
                case "ОтменаВозмещ":
                case "ВыклКухнОдин":
                case "Назад":
                case "ВыдВсе":
                case "СняВыд":
                case "НефискальныйРежим":
                case "НефискальныйРежимВыход":
                case "МенюУпрКухн":
                case "ВклКухнОдин":
                case "ВыклКухнДва":
                case "ВклКухнДва":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only these three filter labels return true; any other value, including null, returns
        /// false.
        /// </summary>
        public static bool IsStopListFilterAction(string userAction)
        {
            if (userAction == "ОтВсе" || userAction == "ТолАкт" || userAction == "ТолСтоп")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single-character labels with an exact match, so a lowercase or padded value returns
        /// false.
        /// </summary>
        public static bool IsActionSizeSmallMediumBig(string userAction)
        {
            if (userAction == "М" || userAction == "С" || userAction == "Б")
            {
                return true; 
            }
            return false;
        }

        public static bool IsActionLunchBreakfast(string userAction)
        {
            if (userAction == "ОбедЗавтр" || userAction == "Обед" || userAction == "Завтр")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Nine labels are forwarded unchanged. "ОтменаДоставки" also passes
        /// IsFunctionInputToSendUnchangedWithKeyboardReset.
        /// </summary>
        public static bool IsActionToSendToControllerUnchanged(string userAction)
        {
            switch (userAction)
            {
                case "ЕдаДляСотр":
                case "ОбедСоСкидкой":
                case "УдалСпецГриль":
                case "УдалЗаказНижн":
                case "ОтменВводEFC":
                case "ОтменаСписания":
                case "ОтменаДоставки":
                case "Доставка":
                case "НефискальныйРежимОтмена":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the two underscore-prefixed modifier labels match.
        /// </summary>
        public static bool IsActionModifierTypeAddOrRemove(string userAction)
        {
            if (userAction == "_Без" || userAction == "_Доп")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for the three checkout labels only.
        /// </summary>
        public static bool IsActionCheckOutInsideOutsideDelivery(string userAction)
        {
            if (userAction == "ИтогНаВын" || userAction == "ИтогЗл" || userAction == "ИтогДоставка")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ten Cyrillic button labels plus the Latin "Check" and "Cashier" return true. "Check" is
        /// also the action that ProcessReceiptSelected forwards unchanged.
        /// </summary>
        public static bool IsMultiplierButtons(string userAction)
        {
            switch (userAction)
            {
                case "Ноль":
                case "Один":
                case "Пять":
                case "Семь":
                case "Два":
                case "Три":
                case "Четыре":
                case "Восемь":
                case "Девять":
                case "Шесть":
                case "Check":
                case "Cashier":
                    return true;
                default:
                    return false;
            }
        }
    }
}
