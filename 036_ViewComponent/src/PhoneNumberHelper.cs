/*
 * Keeps phone input as "+7" followed by the raw digits, and renders it into a fixed
 * +7(XXX)XXX-XX-XX mask.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace ViewComponent
{
    public static class PhoneNumberHelper
    {
        private const string CountryCode = "+7";

        public static string FormatPhoneNumber(string digits)
        {
            const string format = "+7(XXX)XXX-XX-XX";
            // Starts at 2 to skip the "+7" that ParseInput puts in front, so "+79161234567"
            // becomes "+7(916)123-45-67". Unfilled X slots become spaces, so "+79161" gives
            // "+7(916)1  -  -  ".
            int digitIndex = 2;

            StringBuilder formattedPhoneNumber = new StringBuilder(CountryCode);

            for (int i = 0; i < format.Substring(2).Length; i++)
            {
                char formatChar = format[i + 2];

                if (formatChar == 'X')
                {
                    if (digitIndex < digits.Length)
                    {
                        formattedPhoneNumber.Append(digits[digitIndex]);
                        digitIndex++;
                    }
                    else
                    {
                        formattedPhoneNumber.Append(' ');
                    }
                }
                else
                {
                    formattedPhoneNumber.Append(formatChar);
                }
            }

            return formattedPhoneNumber.ToString();
        }

        public static string ParseInput(string currentInput)
        {
            if (string.IsNullOrEmpty(currentInput))
            {
                return CountryCode;
            }

            // All non-digits are stripped and the first digit is dropped; for text built by
            // FormatPhoneNumber that is the country code's 7, so "+7(916)1" gives digits 79161 and
            // returns "+79161".
            var digits = Regex.Replace(currentInput, @"\D", "", RegexOptions.None, TimeSpan.FromMinutes(5));
            return CountryCode + (digits.Length > 0 ? digits.Substring(1) : string.Empty);
        }
    }
}
