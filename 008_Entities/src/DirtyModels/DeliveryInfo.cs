/*
 * Keeps the delivery details of an order and edits the order number as it is typed on a keyboard.
 * Setting DeliveryOperator stores the operator and builds two regexes from its prefix and digit
 * count. The validity checks need those regexes, so DeliveryOperator must be set before
 * IsFullOrderNumberValid or IsPartOfOrderNumberValid is called. The editing methods take the
 * current text and return new text. They remove every '-' placeholder, change the digits, then pad
 * back to prefix length plus OrderNumberLength. For example, with prefix "AB" and length 4, the
 * empty form is "AB----".
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using System.Text.RegularExpressions;
using System;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Entities.DirtyModels
{
    public class DeliveryInfo
    {
        private const char NumberPlaceholder = '-';
        /// <summary>
        /// Changed only by ApproveByManager, and no member of this class sets it back to false.
        /// </summary>
        private bool isApprovedByManager;
        private Regex fullOrderNumberRegex;
        private Regex partOrderNumberRegex;
        private DeliveryOperator deliveryOperator;

        #region properties

        public string ExternalNumber { get; set; }

        public string SelectedServiceName { get; set; }

        public DeliveryOrderStates State { get; set; }

        public DeliveryOperator DeliveryOperator
        {
            get { return deliveryOperator; }
            // Assigning null throws on the property access. An empty or whitespace prefix makes
            // the first regex builder throw after the field has already been stored, so the
            // regexes keep their previous values.
            set
            {
                deliveryOperator = value;
                fullOrderNumberRegex = GetFullOrderNumberRegex(deliveryOperator.OrderNumberPrefix, deliveryOperator.OrderNumberLength);
                partOrderNumberRegex = GetPartOrderNumberRegex(deliveryOperator.OrderNumberPrefix, deliveryOperator.OrderNumberLength);
            }
        }
        public bool IsManagerAuthError { get; set; }

        public bool IsApprovedByManager { get { return isApprovedByManager; } }

        public OrderTypes DeliveryOrderType { get; set; }
        #endregion

        #region methods

        public void ApproveByManager()
        {
            isApprovedByManager = true;
        }

        /// <summary>
        /// With no operator set it returns an empty string; otherwise prefix "AB" and length 4 give
        /// "AB----".
        /// </summary>
        public string GetEmptyOrderNumberWithPlaceholders()
        {
            if (DeliveryOperator == null)
            {
                return string.Empty;
            }

            return DeliveryOperator.OrderNumberPrefix + new string(NumberPlaceholder, DeliveryOperator.OrderNumberLength);
        }

        /// <summary>
        /// Получает номер заказа с подставленными в него плейсхолдерами
        /// </summary>
        public string GetOrderNumberWithPlaceholders(string existingText, char input)
        {
            // Non-digit input, empty text or a missing operator returns the text unchanged. The
            // digit is added only if prefix plus digits still matches the full regex, which keeps
            // the number within OrderNumberLength. Example with "AB", 4: "AB12--" and '3' give
            // "AB123-", while "AB1234" and '5' stay "AB1234" and get no padding.
            if (!char.IsNumber(input) || string.IsNullOrEmpty(existingText) || DeliveryOperator == null)
            {
                return existingText;
            }

            var newText = existingText.Replace(NumberPlaceholder.ToString(), string.Empty);

            var textWithoutPlaceholders = newText + input;
            if (fullOrderNumberRegex.IsMatch(textWithoutPlaceholders))
            {
                newText += input;
            }

            var placeholdersCount = DeliveryOperator.OrderNumberPrefix.Length + DeliveryOperator.OrderNumberLength - newText.Length;
            if(placeholdersCount > 0)
            {
                newText += new string(NumberPlaceholder, placeholdersCount);
            }

            return newText;
        }

        /// <summary>
        /// Удаляет последнюю цифру из номера заказа
        /// </summary>
        public string RemoveLastDigitFromOrderNumber(string existingText)
        {
            // The prefix is never cut, because stripped text no longer than the prefix is returned
            // unchanged. Example with "AB", 4: "AB123-" strips to "AB123", drops to "AB12", then
            // pads 2 to give "AB12--".
            if (string.IsNullOrEmpty(existingText) || DeliveryOperator == null)
            {
                return existingText;
            }

            var newText = existingText.Replace(NumberPlaceholder.ToString(), string.Empty);
            if (newText.Length <= DeliveryOperator.OrderNumberPrefix.Length)
            {
                return existingText;
            }

            newText = newText.Substring(0, newText.Length - 1);
            
            var placeholdersCount = DeliveryOperator.OrderNumberPrefix.Length + DeliveryOperator.OrderNumberLength - newText.Length;
            if (placeholdersCount > 0)
            {
                newText += new string(NumberPlaceholder, placeholdersCount);
            }

            return newText;
        }

        /// <summary>
        /// Removes every '-' in the string, including any that are in the prefix.
        /// </summary>
        public string GetOrderNumberWithoutPlaceholders(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }

            return number.Replace(NumberPlaceholder.ToString(), string.Empty);
        }
        
        /// <summary>
        /// The pattern allows zero to OrderNumberLength digits, so the prefix alone, for example
        /// "AB", counts as valid.
        /// </summary>
        public bool IsFullOrderNumberValid(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return false;
            }

            return fullOrderNumberRegex.IsMatch(number);
        }

        /// <summary>
        /// Placeholders are removed before matching, so the '-' allowed by the partial pattern
        /// never actually takes part here.
        /// </summary>
        public bool IsPartOfOrderNumberValid(string partOfNumber)
        {
            if (string.IsNullOrEmpty(partOfNumber))
            {
                return false;
            }

            return partOrderNumberRegex.IsMatch(GetOrderNumberWithoutPlaceholders(partOfNumber));
        }

        /// <summary>
        /// The prefix is put into the pattern as is, so any regex special characters in it work as
        /// pattern syntax. The pattern is compiled and has a five-minute match timeout.
        /// </summary>
        private static Regex GetFullOrderNumberRegex(string orderNumberPrefix, int numberOfDigits)
        {
            if (string.IsNullOrWhiteSpace(orderNumberPrefix))
            {
                throw new ArgumentException("orderNumberPrefix");
            }

            return new Regex(
                string.Format(@"^{0}[\d]{{0,{1}}}$", orderNumberPrefix, numberOfDigits),
                RegexOptions.Compiled,
                TimeSpan.FromMinutes(5));
        }

        /// <summary>
        /// Same as the full pattern, except the character class also accepts '-'.
        /// </summary>
        private static Regex GetPartOrderNumberRegex(string orderNumberPrefix, int numberOfDigits)
        {
            if (string.IsNullOrWhiteSpace(orderNumberPrefix))
            {
                throw new ArgumentException("orderNumberPrefix");
            }

            return new Regex(
                string.Format(@"^{0}[\d-]{{0,{1}}}$", orderNumberPrefix, numberOfDigits),
                RegexOptions.Compiled,
                TimeSpan.FromMinutes(5));
        }

        /// <summary>
        /// Throws ArgumentNullException for null text. Reads the operator field directly, so the
        /// operator must be set. Text not starting with the prefix is returned whole.
        /// </summary>
        public string GetOrderNumberWithoutPrefix(string keyboardText)
        {
            if (keyboardText == null)
                throw new ArgumentNullException("keyboardText");

            if (keyboardText.StartsWith(deliveryOperator.OrderNumberPrefix))
            {
                return keyboardText.Substring(deliveryOperator.OrderNumberPrefix.Length);
            }

            return keyboardText;
        }

        #endregion
    }
}
