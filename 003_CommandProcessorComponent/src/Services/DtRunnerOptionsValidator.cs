/*
 * Checks that the input is exactly two KVS-prefixed numbers joined by a comma and one space, such
 * as "KVS1, KVS12".
 */
using System;
using System.Text.RegularExpressions;

namespace CommandProcessorComponent.Services
{
    public class DtRunnerOptionsValidator
    {
        public bool IsMaskValid(string input)
        {
            string pattern = @"^KVS\d+, KVS\d+$";
            RegexOptions options = RegexOptions.None;
            TimeSpan timeout = TimeSpan.FromSeconds(10);

            return Regex.IsMatch(input, pattern, options, timeout);
        }
    }
}
