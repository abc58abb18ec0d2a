/*
 * Extracts four-digit codes from a raw string: the first four digits right after '%' give the user
 * code, and those right after ';' give the PIN. "%12345" yields "1234", and no match yields an
 * empty string.
 */
using System;
using System.Text.RegularExpressions;

namespace ViewComponent
{
    public static class ManagerCardDataParser
    {
        public static string TryParsePersonalUserCode(string data)
        {
            var regex = new Regex(@"(?<=%)\d{4}", RegexOptions.None, TimeSpan.FromMinutes(5));
            var match = regex.Match(data);
            return match.Value;
        }
        
        public static string TryParsePersonalPinCode(string data)
        {
            var regex = new Regex(@"(?<=;)\d{4}", RegexOptions.None, TimeSpan.FromMinutes(5));
            var match = regex.Match(data);
            return match.Value;
        }
    }
}
