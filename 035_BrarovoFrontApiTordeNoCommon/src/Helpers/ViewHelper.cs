/*
 * Collects small UI text helpers: fixed-width padding, registering a fixed list of input names
 * with GridHelper, spreading comma-separated names over a 20-slot list, and zero-padding order
 * numbers. The methods are independent of each other and keep no state of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace Brarovo.Front.Api.TordeNo.Common.Helpers
{
    public static class ViewHelper
    {
        #region Методы

        /// <summary>
        /// Pads with spaces or truncates to exactly length characters, with null treated as empty.
        /// For example, ("AB", 4) gives "AB  " and ("ABCDE", 3) gives "ABC". A negative length
        /// reaches Substring and throws.
        /// </summary>
        public static string SetLength(string source, int length)
        {
            string result = source ?? "";
            if (result.Length < length)
                result += new string(' ', length - result.Length);
            if (result.Length > length)
                result = result.Substring(0, length);

            return result;
        }

        /// <summary>
        /// Passes every string in the fixed list to GridHelper.AddName, in list order.
        /// </summary>
        public static void  AddKeyboardInputs()
        {
            string[] strings =
                {
                    "КЛВ!", "КЛВ@", "КЛВ#", "КЛВ$", "КЛВ%", "КЛВ^", "КЛВAmper", "КЛВ*", "КЛВ(", "КЛВ)", "КЛВ_", "КЛВ+", 
                    "КЛВ1", "КЛВ2", "КЛВ3", "КЛВ4", "КЛВ5", "КЛВ6", "КЛВ7", "КЛВ8", "КЛВ9", "КЛВ0", "КЛВ-", "КЛВ=",
                    "КЛВQ", "КЛВW", "КЛВE", "КЛВR", "КЛВT", "КЛВY", "КЛВU", "КЛВI", "КЛВO", "КЛВP", "КЛВ{", "КЛВ}", 
                    "КЛВA", "КЛВS", "КЛВD", "КЛВF", "КЛВG", "КЛВH", "КЛВJ", "КЛВK", "КЛВL", "КЛВ:", "КЛВ|", "КЛВZ", 
                    "КЛВX", "КЛВC", "КЛВV", "КЛВB", "КЛВN", "КЛВM", "КЛВleft", "КЛВright", "КЛВ?",
                    "КЛВq", "КЛВw", "КЛВe", "КЛВr", "КЛВt", "КЛВy", "КЛВu", "КЛВi", "КЛВo", "КЛВp", "КЛВ[", "КЛВ]", 
                    "КЛВa", "КЛВs", "КЛВd", "КЛВf", "КЛВg", "КЛВh", "КЛВj", "КЛВk", "КЛВl", "КЛВ;", "КЛВ|", "КЛВz", 
                    "КЛВx", "КЛВc", "КЛВv", "КЛВb", "КЛВn", "КЛВm", "КЛВ,", "КЛВ.", "КЛВ/",
                    "КЛВЙ", "КЛВЦ", "КЛВУ", "КЛВК", "КЛВЕ", "КЛВН", "КЛВГ", "КЛВШ", "КЛВЩ", "КЛВЗ", "КЛВХ", "КЛВЪ", 
                    "КЛВФ", "КЛВЫ", "КЛВВ", "КЛВА", "КЛВП", "КЛВР", "КЛВО", "КЛВЛ", "КЛВД", "КЛВЖ", "КЛВЭ", "КЛВЯ", 
                    "КЛВЧ", "КЛВС", "КЛВМ", "КЛВИ", "КЛВТ", "КЛВЬ", "КЛВБ", "КЛВЮ", "КЛВ,",
                    "КЛВй", "КЛВц", "КЛВу", "КЛВк", "КЛВе", "КЛВн", "КЛВг", "КЛВш", "КЛВщ", "КЛВз", "КЛВх", "КЛВъ", 
                    "КЛВф", "КЛВы", "КЛВв", "КЛВа", "КЛВп", "КЛВр", "КЛВо", "КЛВл", "КЛВд", "КЛВж", "КЛВэ", "КЛВя", 
                    "КЛВч", "КЛВс", "КЛВм", "КЛВи", "КЛВт", "КЛВь", "КЛВб", "КЛВю", "КЛВ,",
                    "КЛВDOWN", "КЛВUP", "КЛВESC", "КЛВENTER", "КЛВENGRUS", "КЛВCLEAR", "КЛВSPACE", "КЛВBACKSPACE",
                    "ТЕЛЕФОН", "ЭЛ.ПОЧТА"
                };
            foreach (string item in strings)
            {
                GridHelper.AddName(item);
            }
        }
        /// <summary>
        /// Fills listNames from the comma-separated chooseNames. Indexes up to 19 can be written,
        /// so listNames needs at least 20 slots; it is only indexed, never replaced.
        /// </summary>
        public static void ChooseNames(string chooseNames, Settings settings, ref List<string> listNames)
        {
            var position = 1;
            var offsetWithoutSauce = 0;
            var names = chooseNames.Split(',');

            int j = 0;
            // Case-insensitive search for settings.Modifiers.WithoutSauceName; j ends at
            // names.Length when that name is absent.
            while (j < names.Length)
            {
                if (names[j].ToUpper() == settings.Modifiers.WithoutSauceName.ToUpper())
                    break;
                j++;
            }
            // When found, that name goes to slot 8 and later names shift left by one. The loop
            // below is then limited to names.Length - 1, so the leftover last entry is never read.
            if (j < names.Length)
            {
                listNames[8] = names[j];
                while (j < names.Length - 1)
                {
                    names[j] = names[j + 1];
                    j++;
                }
                offsetWithoutSauce = 1;
            }

            for (var i = 0; i < Math.Min(20 - position - offsetWithoutSauce, names.Length - offsetWithoutSauce); i++)
            {
                if (i < (10 - position - offsetWithoutSauce))
                    listNames[i] = names[i];
                else
                    listNames[i + position + offsetWithoutSauce] = names[i];
            }
        }

        /// <summary>
        /// Copies up to the first 20 comma-separated names into slots starting at 0 in order, so
        /// listNames needs at least as many slots as names copied.
        /// </summary>
        public static void ChooseNames20(string chooseNames, Settings settings, ref List<string> listNames)
        {
            var names = chooseNames.Split(',');
            for (var i = 0; i < Math.Min(20, names.Length); i++)
            {
                listNames[i] = names[i];
            }
        }

        /// <summary>
        /// Обрезаем номер заказа до указанной длины т.к. в интерфейсе на кухне слишком длинный номер съедает под себя область под статус кухонного заказа
        /// </summary>
        public static string LimitOrderNumber(this int orderNumber, int numberLength)
        {
            // Converts with int.ToString and applies the string overload.
            return LimitOrderNumber(orderNumber.ToString(), numberLength);
        }

        /// <summary>
        /// Обрезаем номер заказа до указанной длины т.к. в интерфейсе на кухне слишком длинный номер съедает под себя область под статус кухонного заказа
        /// </summary>
        public static string LimitOrderNumber(this string orderNumber, int numberLength)
        {
            // Prefixing numberLength zeros and then keeping the last numberLength characters pads
            // short numbers and cuts long ones from the left. For example, 123 with 5 gives 00123,
            // and 1234567 with 4 gives 4567.
            var replacement = new string('0', numberLength);
            
            // Blank input or a length below 1 yields an empty string.
            if (string.IsNullOrWhiteSpace(orderNumber) || numberLength < 1)
                return string.Empty;

            //доваляем к номерку нули
            var withPrefix = replacement + orderNumber;
            //обрезаем до указанной длины
            var res = withPrefix.Substring(withPrefix.Length - numberLength, numberLength);

            // The kept tail can still be whitespace when the input ends in spaces, e.g. "12  "
            // with 2; the all-zero prefix is returned in that case.
            if (!string.IsNullOrWhiteSpace(res))
                return res;

            return replacement;
        }

        #endregion
    }
}
