using System;
using System.Text.RegularExpressions;

namespace CommandProcessorComponent
{
	public static class TerminalNameParser
	{
		/// <summary>
		/// Takes the last two characters and, if they end in one or more digits,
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
				// The suffix must end in digits, so "A1x" gives an empty string and "A1"
				// gives "1".
				const string pattern = @"\d+$";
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
