/*
 * Builds one marking string: "###" followed by tag:value pairs separated by "|||". The pairs carry
 * the GTIN, the piece measure type, the integer quantity and four fixed values, always in the same
 * order.
 */
using System;
using System.Text;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentServices
{
    public static class GtinMarkingCodeFormatter
    {
        private const string StartSequence = "###";
        private const string Tag2000 = "2000";
        private const string Tag2108 = "2108"; // Единица измерения количества товара.  0 - штука
        private const string Tag1023 = "1023"; // Количество (Нужно округлить копейки до рубля)
        private const string Tag1262 = "1262"; // Фиксированное значение - 030
        private const string Tag1263 = "1263"; // Фиксированное значение - 26.03.2022
        private const string Tag1264 = "1264"; // Фиксированное значение - 477
        private const string Tag1265 = "1265"; // Фиксированное значение - mode=horeca
        private const string MeasureTypePiece = "0";
        private const string Fixed1262Value = "030";
        private const string Fixed1263Value = "26.03.2022";
        private const string Fixed1264Value = "477";
        private const string Fixed1265Value = "mode=horeca";

        private const string DataSeparator = "|||";

        /// <summary>
        /// For gtin "X" and amount 2.9 the result starts "###2000:X|||2108:0|||1023:2|||1262:030",
        /// because (int) truncates 2.9 to 2. The GTIN is appended as given.
        /// </summary>
        public static string Format(string gtin, decimal amount)
        {
            if (string.IsNullOrWhiteSpace(gtin))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(gtin));

            // Zero is accepted, and only negative amounts are rejected.
            if (amount < 0)
                throw new ArgumentOutOfRangeException(nameof(amount));

            var stringBuilder = new StringBuilder();
            stringBuilder.Append(StartSequence)
                         .Append(Tag2000).Append(":").Append(gtin).Append(DataSeparator)
                         .Append(Tag2108).Append(":").Append(MeasureTypePiece).Append(DataSeparator)
                         .Append(Tag1023).Append(":").Append((int)amount).Append(DataSeparator)
                         .Append(Tag1262).Append(":").Append(Fixed1262Value).Append(DataSeparator)
                         .Append(Tag1263).Append(":").Append(Fixed1263Value).Append(DataSeparator)
                         .Append(Tag1264).Append(":").Append(Fixed1264Value).Append(DataSeparator)
                         .Append(Tag1265).Append(":").Append(Fixed1265Value);

            return stringBuilder.ToString();
        }
    }
}
