using System;
using System.Text.RegularExpressions;

namespace CommandProcessorComponent
{
	public static class TerminalNameParser
	{
		/// <summary>
		/// Takes the last two characters and, if they match a digit followed by any character,
		/// strips leading zeros. For example, "Cash07" gives "7". A short name or no match gives an
		/// empty string, and "00" also gives an empty string.
		/// </summary>
		public static string ParseTerminalNumber(string terminalName)
		{
			int maxboundary = 2; // количество символов, для извлечения номера БЕ.
			string nameSuffix = string.Empty;

			if (terminalName.Length >= maxboundary)
			{
				var suffix = terminalName.Substring( terminalName.Length - maxboundary ); // Получаем 2 последних символа суффикса.
				// The final character can be anything, so "A1x" takes "1x" from the suffix and
				// returns it unchanged.
				const string pattern = @"\d+.$";
				var match = Regex.Match( suffix, pattern, RegexOptions.IgnoreCase, TimeSpan.FromSeconds(5) );
				if (match.Success)
				{
					var numberString = match.Value;
					nameSuffix = numberString.StartsWith("0") ? numberString.TrimStart( '0' ) : numberString;
				}
			}

			return nameSuffix;
		}
	}
}
